// Stands in for the phone's billing service (app store in-app purchases) behind Incoming.SDK.Native.
using System;
using System.Text;

namespace PlatformServices
{
    /// <summary>
    /// Answers as the phone's store does, in the strings the game's bridge forwards: nothing is
    /// paid unless a test sets <see cref="paying"/>.
    /// </summary>
    public static class PlatformStore
    {
        public static bool paying;

        private static readonly string[] priceTiers = { "$0.99", "$1.99", "$4.99", "$9.99", "$19.99" };

        public static void RequestProducts(string[] _ids, Action<string> _answer)
        {
            Console.WriteLine("[Store] products " + string.Join(",", _ids));
            StringBuilder sb = new StringBuilder("OK");
            for (int i = 0; i < _ids.Length; i++)
            {
                // the store keeps product ids in lower case
                sb.Append(';').Append(_ids[i].ToLowerInvariant()).Append(';').Append(priceTiers[i % priceTiers.Length]);
            }
            _answer(sb.ToString());
        }

        public static void Purchase(string _id, Action<string> _answer)
        {
            Console.WriteLine("[Store] purchase " + _id);
            _answer(paying ? "Purchase:" + _id + ";" : "Failed:" + _id + ":Payment:declined;");
        }

        public static void Restore(Action<string> _answer)
        {
            Console.WriteLine("[Store] restore");
            _answer("Count:0;");
        }
    }
}
