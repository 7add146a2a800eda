namespace Comm
{
    public class Idport
    {
        /// <summary>
        /// The reader library's number for the port named "1" to "16": 1 to 16 for "COM", 1001 to
        /// 1016 for "USB". A port that isn't a number gives 0, which no reader opens.
        /// </summary>
        public int ModeByHardface(string hardface, string port)
        {
            int number;
            if (!int.TryParse(port, out number))
            {
                return 0;
            }
            return hardface == "COM" ? number : 1000 + number;
        }
    }
}
