/*
 * Checks the sensor conversions of Tds_Port in both directions using fixed pairs, including the
 * values returned for readings and settings that are out of range. The port is created but never
 * connected before the conversions are called.
 */
using Cyladex;
using Xunit;

public class SensorTests
{
    private readonly Tds_Port port = new Tds_Port("127.0.0.1", 0, 0);

    [Fact]
    public void TemperatureBothWaysWithRangeAndErrorValues()
    {
        // The pairs fit tenths of a degree above -273: 2930 is 293.0 - 273 = 20.0, and 16127 is
        // 1612.7 - 273 = 1339.7.
        Assert.Equal(20.0, port.ConvertSensValToTemp(2930), 6);
        Assert.Equal(-273.0, port.ConvertSensValToTemp(0), 6);
        Assert.Equal(1339.7, port.ConvertSensValToTemp(16127), 6);
        // Both of these inputs come back as 16128 rather than as a temperature.
        Assert.Equal(16128, port.ConvertSensValToTemp((int)Sensors.MAX_SENS));
        Assert.Equal(16128, port.ConvertSensValToTemp((int)Sensors.ERROR_NODATA));

        Assert.Equal(2930, port.ConvertTempToSensVal(20.0));
        Assert.Equal(2330, port.ConvertTempToSensVal(-40));
        Assert.Equal(3530, port.ConvertTempToSensVal(80));
        // 20.19 is 2931.9 tenths and gives 2931, not 2932: the part below a tenth is dropped.
        Assert.Equal(2931, port.ConvertTempToSensVal(20.19));
        // Settings are accepted only from -40 to 80 degrees; values just outside give ERROR_ERROR.
        Assert.Equal((int)Sensors.ERROR_ERROR, port.ConvertTempToSensVal(-40.1));
        Assert.Equal((int)Sensors.ERROR_ERROR, port.ConvertTempToSensVal(80.1));
    }

    [Fact]
    public void HumidityBothWaysWithRangeAndErrorValues()
    {
        Assert.Equal(55, port.ConvertSensValToHum(55));
        Assert.Equal(0, port.ConvertHumToSensVal(0));
        Assert.Equal(100, port.ConvertHumToSensVal(100));
        // Humidity, unlike temperature, is rounded: 55.6 gives 56.
        Assert.Equal(56, port.ConvertHumToSensVal(55.6));
        Assert.Equal((int)Sensors.ERROR_ERROR, port.ConvertHumToSensVal(-0.1));
        Assert.Equal((int)Sensors.ERROR_ERROR, port.ConvertHumToSensVal(100.1));
    }

    [Fact]
    public void LuxBothWaysWithPrecisionRangeAndErrorValues()
    {
        Assert.Equal(0, port.ConvertSensValToLux(0));
        Assert.Equal(0.12, port.ConvertSensValToLux(2));
        Assert.Equal(2.2, port.ConvertSensValToLux(20));
        Assert.Equal(99, port.ConvertSensValToLux(80));
        Assert.Equal(999999, port.ConvertSensValToLux(240));
        // 241 lies past the top of the table, where 240 stands for 999999, and comes back
        // unchanged.
        Assert.Equal(241, port.ConvertSensValToLux(241));

        Assert.Equal(80, port.ConvertLuxToSensVal(99));
        Assert.Equal(0, port.ConvertLuxToSensVal(0));
        Assert.Equal(240, port.ConvertLuxToSensVal(999999));
        Assert.Equal((int)Sensors.ERROR_ERROR, port.ConvertLuxToSensVal(-1));
        Assert.Equal((int)Sensors.ERROR_ERROR, port.ConvertLuxToSensVal(1000000));
    }
}
