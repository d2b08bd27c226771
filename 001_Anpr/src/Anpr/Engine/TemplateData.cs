using System;

namespace Anpr.Engine
{
    /// <summary>
    /// Holds header, body and footer byte arrays for a template.
    /// </summary>
    internal sealed class TemplateData
    {
        private byte[] header;
        private byte[] body;
        private byte[] footer;
        private string headerText;
        private string bodyText;
        private string footerText;

        static int seed;
        [System.Runtime.CompilerServices.SpecialName]
        public void SetHeader(byte[] value)
        {
            header = value;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public void SetBody(byte[] value)
        {
            body = value;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public void SetFooter(byte[] value)
        {
            footer = value;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public byte Flags()
        {
            return (byte)Literals.GetInt32(10240);
        }
    }
}
