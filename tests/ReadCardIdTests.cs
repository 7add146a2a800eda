/*
 * Tests ReadCardId against a card laid down as idcard.txt, plus an optional photo.bmp, in the
 * working directory. xUnit builds a new instance for each test and disposes it afterwards, so
 * Dispose removes both files between tests. The tests check each returned key with its value and
 * type, the serial-port path set through ShengTypes.Hardface, and the exception message at each
 * failing step.
 */
using System;
using System.Collections;
using System.IO;
using Comm;
using Xunit;

namespace IdXingZhongxing.Tests
{
    // The card file lies in the working directory, so these tests stay in one class and run in turn.
    public class ReadCardIdTests : IDisposable
    {
        /// <summary>
        /// Compared element by element with the Photo value the reader returns.
        /// </summary>
        private static readonly byte[] PhotoBytes = { 0x42, 0x4D, 1, 2, 3, 4, 5 };

        private static void LayCard(params string[] lines)
        {
            File.WriteAllLines("idcard.txt", lines);
        }

        private static string Fails(string port)
        {
            Hashtable ht;
            // ThrowsAny accepts any exception type, and returning its Message lets callers check
            // which step failed.
            return Assert.ThrowsAny<Exception>(() => new IDInterfaceInvoke().ReadCardId(port, out ht)).Message;
        }

        public void Dispose()
        {
            File.Delete("idcard.txt");
            File.Delete("photo.bmp");
        }

        [Fact]
        public void ReadsAMansCardWithPhoto()
        {
            File.WriteAllBytes("photo.bmp", PhotoBytes);
            LayCard("Name=张三", "Sex=1", "Born=19900105", "Address=北京市东城区1号", "IDCardNo=11010119900105001X", "Photo=photo.bmp");
            Hashtable ht;

            Assert.Equal("Success", new IDInterfaceInvoke().ReadCardId("1", out ht));

            Assert.Equal("张三", ht["Name"]);
            // The card's Sex=1 arrives as a short 1, not a string.
            Assert.Equal((short)1, ht["Sex"]);
            Assert.Equal("11010119900105001X", ht["CertNo"]);
            // The eight-digit Born value 19900105 is read as year, month and day, giving 5 January
            // 1990.
            Assert.Equal(new DateTime(1990, 1, 5), ht["Birthday"]);
            Assert.Equal("北京市东城区1号", ht["Address"]);
            Assert.Equal(PhotoBytes, (byte[])ht["Photo"]);
            // Reading the card must not leave a photo file named after the ID number behind.
            Assert.False(File.Exists("11010119900105001X.bmp"));
        }

        [Fact]
        public void WomansCardWithoutPhotoReadsOverSerialPort()
        {
            LayCard("Name=李四", "Sex=2", "Born=19851231", "Address=上海市", "IDCardNo=310101198512310028");
            Hashtable ht;
            // Hardface is static and shared, so the finally block restores "USB" even if the
            // assertion fails, keeping later tests on USB.
            ShengTypes.Hardface = "COM";
            try
            {
                Assert.Equal("Success", new IDInterfaceInvoke().ReadCardId("3", out ht));
            }
            finally
            {
                ShengTypes.Hardface = "USB";
            }

            // Sex=2 maps to 0, and with no Photo line the Photo key holds null.
            Assert.Equal((short)0, ht["Sex"]);
            Assert.Null(ht["Photo"]);
        }

        [Fact]
        public void EachFailingStepThrows()
        {
            // No card file exists yet, so the failure comes at finding the card.
            Assert.Equal("找卡失败", Fails("1"));

            LayCard("Name=张三", "Sex=1", "Born=19900105", "IDCardNo=11010119900105001X");
            // Both an out-of-range port and a port name that isn't a number fail at opening.
            Assert.Equal("打开端口失败", Fails("99"));
            Assert.Equal("打开端口失败", Fails("USB1"));

            LayCard("Sex=1", "Born=19900105", "IDCardNo=11010119900105001X");
            // A card missing its Name line fails at reading the basic information.
            Assert.Equal("读取身份证的基本信息失败", Fails("1"));

            // Month 13 and day 32 form no valid date, and only the fact that some exception is
            // thrown is checked.
            LayCard("Name=张三", "Sex=1", "Born=19901332", "IDCardNo=11010119900105001X");
            Fails("1");
        }
    }
}
