namespace MyLife
{
    public static class DeviceGeneration
    {
        /// <summary>
        /// True on notch iPhones, whose layouts shift by 70 units; never here.
        /// </summary>
        public static bool IsiPhoneX => false;
    }
}
