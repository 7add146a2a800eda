/*
 * Runs ReadCardId on the port named by the first argument, or "1" if none is given, and prints its
 * returned string and then each field of the Hashtable it fills. Any exception prints only its
 * message, and the program exits with 1 instead of 0.
 */
using System;
using System.Collections;
using IdXingZhongxing;

namespace Example
{
    // Reads the card on the reader at the port given (default 1) and prints its fields.
    class Program
    {
        static int Main(string[] args)
        {
            string port = args.Length > 0 ? args[0] : "1";
            try
            {
                Hashtable ht;
                Console.WriteLine(new IDInterfaceInvoke().ReadCardId(port, out ht));
                foreach (DictionaryEntry entry in ht)
                {
                    // A byte[] value is printed as its length, because WriteLine would otherwise
                    // print only the array's type name.
                    byte[] photo = entry.Value as byte[];
                    Console.WriteLine("{0}: {1}", entry.Key, photo != null ? photo.Length + " bytes" : entry.Value);
                }
                return 0;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return 1;
            }
        }
    }
}
