/*
 * Helpers for the firmware update code. Sanitize base64-decodes a short value, decrypts it with
 * AES in CBC mode using the key from GetKey, and returns the result re-encoded as base64.
 * GetAvailableUpdateValue compares dotted version strings to decide whether a target is newer than
 * a printer's firmware.
 */
using System;
using System.Text;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Parameters;

namespace PrinterDriverFDM.Firmware
{
    public static class FirmwareUtil
    {
        private const int Z = 439677084;

        /// <summary>
        /// The IV is the first 16 bytes of the key, and the cipher is initialised for decryption
        /// (false) with X9.23 padding.
        /// </summary>
        private static byte[] Decrypt(string cipherText)
        {
            var key = GetKey();
            var encryptBytes = Convert.FromBase64String(cipherText);

            byte[] iv = new byte[16];
            System.Array.Copy(key, 0, iv, 0, iv.Length);

            var encryptBytes2 = new byte[encryptBytes.Length];
            System.Array.Copy(encryptBytes, 0, encryptBytes2, 0, encryptBytes2.Length);

            var keyparam = new KeyParameter(key);
            ICipherParameters param = new ParametersWithIV(keyparam, iv);

            var cipher = CipherUtilities.GetCipher("AES/CBC/X9.23PADDING");
            cipher.Init(false, param);
            return cipher.DoFinal(encryptBytes2);
        }

        /// <summary>
        /// Inputs that decode to more than 128 bytes throw NotImplementedException.
        /// </summary>
        public static string Sanitize(string text)
        {
            if (Convert.FromBase64String(text).Length > 128)
            {
                throw new NotImplementedException("String too long, implement iterative handling.");
            }
            return Convert.ToBase64String(Decrypt(text));
        }

        /// <summary>
        /// Example: target 1.4.0 against printer 1.3.9 returns "1.4.0" and sets updateAction. An
        /// equal or older target, or a null target version, returns null.
        /// </summary>
        public static string GetAvailableUpdateValue(PrinterFDM printer, TargetInfo target, out string updateAction)
        {
            updateAction = null;
            if (target.version == null) return null;
            var ours = new Version(target.version);
            var theirs = new Version(printer.FirmwareVersion);
            if (ours.CompareTo(theirs) > 0)
            {
                updateAction = target.updateAction;
                return target.version;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Seeds System.Random with the constant Z, so the same bytes come out on each call; every
        /// second Next() value is skipped.
        /// </summary>
        private static byte[] GetKey()
        {
            var rng = new Random(Z);
            var keyBytes = new byte[32];
            int index = 0;
            while (index < keyBytes.Length / 4)
            {
                System.Array.Copy(BitConverter.GetBytes(rng.Next()), 0, keyBytes, index, 4);
                index += 4;
                rng.Next();
            }
            return keyBytes;
        }
    }
}
