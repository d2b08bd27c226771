/*
 * Container for header, body and footer byte blocks. The setters keep the arrays passed in, not
 * copies, so later changes made by the caller show through.
 */
using System;

namespace Anpr.Engine
{
    internal sealed class TemplateData
    {
        private byte[] header;
        private byte[] body;
        private byte[] footer;
        private string headerText;
        private string bodyText;
        private string footerText;

        static int seed;
        public void SetHeader(byte[] value)
        {
            header = value;
        }
        public void SetBody(byte[] value)
        {
            body = value;
        }
        public void SetFooter(byte[] value)
        {
            footer = value;
        }
        /// <summary>
        /// Returns a fixed byte taken from the Literals table, independent of the stored blocks.
        /// </summary>
        public byte Flags()
        {
            return (byte)Literals.GetInt32(10240);
        }
    }
}
