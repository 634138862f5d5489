/*
 * A Text whose text setter hides the base one to show a number at a fixed width of maxCharCount
 * characters. Longer strings become a run of nines with a smaller plus sign, and shorter ones are
 * left-padded with zeros.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Text;
namespace Incoming.UIExtension
{
    public class UITextNumber : Text
    {
        public int maxCharCount = 7;
        public string diabledColorHelx = "000000000";

        public new string text
        {
            get
            {
                return base.text;
            }
            set
            {
                // With maxCharCount 7 and fontSize 30, an eight-character value shows as seven
                // nines followed by a '+' at size 20.
                if (value.Length > this.maxCharCount)
                {
                    StringBuilder sb = new StringBuilder();
                    for(int i = 0; i < this.maxCharCount; i++)
                    {
                        sb.Append("9");
                    }
                    int fsize = (int)(this.fontSize / 1.5f);
                    sb.Append("<size=");
                    sb.Append(fsize);
                    sb.Append(">+</size>");

                    base.text = sb.ToString();
                }
                else
                {
                    int count = maxCharCount - value.Length;
                    var builder = new System.Text.StringBuilder(Mathf.Max(1, count + 2));
                    if (count > 0)
                    {
                        for (int i = 0; i < count; i++)
                        {
                            builder.Append('0');
                        }
                        string trans = builder.ToString();
                        // The zeros are moved into trans and removed from the builder, then
                        // re-added either as they are or substituted for every '$' in
                        // diabledColorHelx; with maxCharCount 7, '123' without a '$' becomes
                        // 0000123.
                        builder.Remove(0, count);
                        builder.Append(this.diabledColorHelx.Contains("$") ? this.diabledColorHelx.Replace("$", trans) : trans);
                    }
                    builder.Append(value);
                    base.text = builder.ToString();
                }
            }
        }
    }
}
