/*
 * Checks a key made of three four-character groups, each parsed as an integer. The first group
 * must be divisible by 6 and the third by 3. The middle group must equal the absolute difference
 * of the first and third groups after each is XORed with its fixed constant.
 */
using System;

namespace CDKeys
{
    public class CDKey
    {
        static int key1 = 0x203e;
        static int key2 = 0x60B;
        static int firstNumDiv = 6;
        static int secondNumDiv = 3;

        public static bool ValidateKey(string key)
        {
            // Characters after the first twelve are ignored.
            if (key == null || key.Length < 12)
                return false;

            return CheckNumbers(key);
        }

        private static bool CheckNumbers(string key)
        {
            int num1;
            if (!Int32.TryParse(key.Substring(0, 4), out num1))
                return false;

            int num3;
            if (!Int32.TryParse(key.Substring(4, 4), out num3))
                return false;


            int num2;
            if (!Int32.TryParse(key.Substring(8, 4), out num2))
                return false;

            if (num1 % firstNumDiv != 0)
                return false;

            if (num2 % secondNumDiv != 0)
                return false;

            int result = Math.Abs((num1 ^ key1) - (num2 ^ key2));

            if (result != num3)
                return false;

            return true;
        }
    }
}
