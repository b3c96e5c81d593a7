using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives a form through its own controls and handlers, as its buttons and fields do.
/// </summary>
public static class Forms
{
    private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

    public static T Field<T>(Form form, string name)
    {
        return (T)form.GetType().GetField(name, Private).GetValue(form);
    }

    public static void Handle(Form form, string handler)
    {
        form.GetType().GetMethod(handler, Private).Invoke(form, new object[] { form, EventArgs.Empty });
    }

    /// <summary>
    /// Runs the action and closes each message box that it shows, so no test waits on one; gives
    /// their texts.
    /// </summary>
    public static List<string> MessageBoxes(Action action)
    {
        var texts = new List<string>();
        var timer = new Timer { Interval = 50 };
        timer.Tick += (sender, e) =>
        {
            foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToArray())
            {
                texts.Add((string)box.GetType().GetField("msgbox_text", Private).GetValue(box));
                box.Close();
            }
        };
        timer.Start();
        try
        {
            action();
        }
        finally
        {
            timer.Dispose();
        }
        return texts;
    }
}
