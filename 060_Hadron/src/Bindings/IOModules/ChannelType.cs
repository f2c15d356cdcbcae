namespace Hadron.Bindings.IOModules
{
    /// <summary>
    /// The kinds of I/O channels of the HX modules, each the ID of the first channel parameter of
    /// that kind (as the modules bound by ID use them: analog inputs from 0x01000002, digital
    /// channels from 0x02000002; the digital outputs follow as the next kind).
    /// </summary>
    public enum ChannelType : long
    {
        AnalogInput = 0x01000002,
        DigitalInput = 0x02000002,
        DigitalOutput = 0x03000002
    }
}
