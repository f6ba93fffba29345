using System;
using System.Resources;

namespace A
{
    internal class StringTable
    {
        internal static readonly byte[] data;
        static StringTable()
        {
            if (data == null)
            {
                string content = "VHJ4U2VydmVyLkNmZS5Db21tb24k";
                byte[] b64 = System.Convert.FromBase64String(content);
                content = System.Text.Encoding.UTF8.GetString(b64, 0, b64.Length);
                System.IO.Stream stream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(content);
                data = c517f9473555605ca397fdae786fe0f3b.cb81c4119a9183f0770084bf800d17f04(97L, stream);
            }
        }
        public StringTable()
        {
        }
        internal static string GetString(int value)
        {
            int length = 0;
            if ((data[value] & 0x80) == 0)
            {
                length = data[value];
                value++;
            }
            else
            {
                if ((data[value] & 0x40) == 0)
                {
                    length = (data[value] & ~0x80) << 8;
                    length += data[value + 1];
                    value += 2;
                }
                else
                {
                    length = (data[value] & ~0xC0) << 24;
                    length += data[value + 1] << 16;
                    length += data[value + 2] << 8;
                    length += data[value + 3];
                    value += 4;
                }
            }
            if (length < 1)
                return string.Empty;
            else
            {
                string str = System.Text.Encoding.Unicode.GetString(data, value, length);
                return string.Intern(str);
            }
        }
    }
}
