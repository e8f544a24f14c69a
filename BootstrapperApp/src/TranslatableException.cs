using System;

namespace BootstrapperApp
{
    /// <summary>
    /// A failure whose message is already in the user's language.
    /// </summary>
    public class TranslatableException : Exception
    {
        public TranslatableException(string translateKey)
            : base(translateKey)
        {
            TranslateKey = translateKey;
        }

        public string TranslateKey { get; private set; }
    }
}
