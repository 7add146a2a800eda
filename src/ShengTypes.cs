namespace Comm
{
    public class ShengTypes
    {
        /// <summary>
        /// How the card reader is attached: "USB" (the default) or "COM" (a serial port); the calling
        /// program sets it.
        /// </summary>
        public static string Hardface = "USB";
    }
}
