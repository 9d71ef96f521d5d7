/*
 * Reads and writes an encrypted license record, and supplies small static helpers that each cast
 * an untyped object and make one call on it. LicenseData holds version numbers, edition, limit,
 * serial, start and expiry dates and owner. Save builds key-value text in a private buffer,
 * encodes it as UTF-16, encrypts it with Rijndael in CBC mode using the caller's key and IV, and
 * returns Base64. Load reverses those steps and assigns each field whose key matches a ConfigKeys
 * string, so a saved record can only be read back with the same key and IV.
 */
namespace Licensing
{
    using System.Collections;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.IO;
    using System.Security.Cryptography;
    using System.Text;

    internal partial class ActivationLicenseProvider : LicenseProvider
    {
        /// <summary>
        /// Each Invoke helper casts its untyped target to the type it names and makes one call. A
        /// target of another type raises InvalidCastException, and a null target passes the cast
        /// but fails when the call is made.
        /// </summary>
        internal static void InvokeSetInt(object target, int value)
        {
            ((LicenseModel.ILicenseStateMachine)target).SetInt(value);
        }

        internal static void InvokeSetBool(object target, bool value)
        {
            ((LicenseModel.ILicenseStateMachine)target).SetBool(value);
        }

        internal static void InvokeSetLimit(object target, int value)
        {
            ((LicenseModel.ILicenseStateMachine)target).SetLimit(value);
        }

        internal static object InvokeGetValue(object target)
        {
            return ((LicenseModel.ILicenseStateMachine)target).GetValue();
        }

        /// <summary>
        /// The object must be a SortedList. Clearing keeps the same list instance, so any other
        /// holder of that reference also sees it empty.
        /// </summary>
        internal static void ClearSortedList(object list)
        {
            ((SortedList)list).Clear();
        }

        /// <summary>
        /// SortedList.Add throws on a null key or on a key already present, so a caller refilling a
        /// list must clear it first.
        /// </summary>
        internal static void AddToSortedList(object list, object key, object value)
        {
            ((SortedList)list).Add(key, value);
        }

        internal static void InvokeSetFlag(object target, bool value)
        {
            ((LicenseModel.ILicenseStateMachine)target).SetFlag(value);
        }

        internal static void InvokeSetText(object target, object value)
        {
            ((LicenseModel.ILicenseStateMachine)target).SetText((string)value);
        }

        internal static void InvokeSetEnabled(object target, bool value)
        {
            ((LicenseModel.ILicenseStateMachine)target).SetEnabled(value);
        }

        internal static void InvokeSetVisible(object target, bool value)
        {
            ((LicenseModel.ILicenseStateMachine)target).SetVisible(value);
        }

        internal static void InvokeSetActive(object target, bool value)
        {
            ((LicenseModel.ILicenseStateMachine)target).SetActive(value);
        }

        internal static void InvokeSetChecked(object target, bool value)
        {
            ((LicenseModel.ILicenseStateMachine)target).SetChecked(value);
        }

        internal static void InvokeSetStrict(object target, bool value)
        {
            ((LicenseModel.ILicenseStateMachine)target).SetStrict(value);
        }

        internal static void InvokeSetSilent(object target, bool value)
        {
            ((LicenseModel.ILicenseStateMachine)target).SetSilent(value);
        }

        internal static void InvokeSetTimeout(object target, int value)
        {
            ((LicenseModel.ILicenseStateMachine)target).SetTimeout(value);
        }

        internal static void InvokeSetHidden(object target, bool value)
        {
            ((LicenseModel.ILicenseStateMachine)target).SetHidden(value);
        }

        /// <summary>
        /// The four step helpers each target a different nested type and call its release or stop
        /// method.
        /// </summary>
        internal static void InvokeStepOne(object target)
        {
            ((ActivationLicenseProvider.StepOneTarget)target).ReleaseInstance();
        }

        internal static void InvokeStepTwo(object target)
        {
            ((ActivationLicenseProvider.ActivationWorker)target).Stop();
        }

        internal static void InvokeStepThree(object target)
        {
            ((ActivationLicenseProvider.ActivationState)target).Stop();
        }

        internal static void InvokeStepFour(object target)
        {
            ((ActivationLicenseProvider.InvokeHelpers)target).ReleaseTimer();
        }

        /// <summary>
        /// The argument must be a Process. The name is returned boxed as object.
        /// </summary>
        internal static object GetProcessName(object process)
        {
            return ((Process)process).ProcessName;
        }

        /// <summary>
        /// Returns a Process array boxed as object. The array is empty when no running process has
        /// that name.
        /// </summary>
        internal static object GetProcessesByName(object name)
        {
            return Process.GetProcessesByName((string)name);
        }

        /// <summary>
        /// Math.Abs throws OverflowException for int.MinValue, because its positive counterpart
        /// does not fit in an int.
        /// </summary>
        internal static int AbsoluteValue(int value)
        {
            return System.Math.Abs(value);
        }

        /// <summary>
        /// The result is negative when first is earlier, zero when the two are equal, and positive
        /// when first is later.
        /// </summary>
        internal static int CompareDates(System.DateTime first, System.DateTime second)
        {
            return System.DateTime.Compare(first, second);
        }

        /// <summary>
        /// Returns true when first equals or follows second, so a date compared with itself gives
        /// true.
        /// </summary>
        internal static bool IsOnOrAfter(System.DateTime first, System.DateTime second)
        {
            return first >= second;
        }

        internal partial class LicenseData
        {
            /// <summary>
            /// Both dates carry only a calendar day. The constructor sets them to midnight, and
            /// Save writes only year, month and day, so any time of day is lost on a round trip.
            /// </summary>
            internal System.DateTime StartDate;
            internal System.DateTime ExpiryDate;
            internal int Major;
            internal int Minor;
            internal int Edition;
            internal ulong Serial;
            internal int Limit;
            internal string Owner;
            /// <summary>
            /// Collects the key-value text during Save and, once Save returns, holds the Base64
            /// result. AppendKey and AppendValue rely on Save resetting it first.
            /// </summary>
            private string buffer;

            public LicenseData()
            {
                // Both dates default to today at midnight local time, so a new record starts and
                // expires on the same day until Load or a caller changes them.
                this.StartDate = new System.DateTime(System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day);
                this.ExpiryDate = new System.DateTime(System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day);
                // Edition defaults to 1, and Major, Minor, Limit and Serial stay zero until they
                // are set.
                this.Edition = 1;
                this.Owner = "";
                this.buffer = "";
            }

            internal bool Load(string text, byte[] key, byte[] iv)
            {
                // Base64 decoding, decryption and padding removal all run outside the try. Their
                // failures, such as malformed Base64 or bad padding under a wrong key or IV,
                // therefore reach the caller as exceptions rather than as a false result.
                byte[] data = System.Convert.FromBase64String(text);
                RijndaelManaged rijndael = new RijndaelManaged();
                // Mode and the default PKCS7 padding must match what Save uses, or the output will
                // not decrypt.
                rijndael.Mode = CipherMode.CBC;
                ICryptoTransform transform = rijndael.CreateDecryptor(key, iv);
                MemoryStream memory = new MemoryStream();
                CryptoStream crypto = new CryptoStream(memory, transform, CryptoStreamMode.Write);
                crypto.Write(data, 0, data.Length);
                // FlushFinalBlock processes the last block and strips the padding. ToArray is read
                // only after it, so the final block is included.
                crypto.FlushFinalBlock();
                byte[] plain = memory.ToArray();
                memory.Close();
                crypto.Close();
                text = new UnicodeEncoding().GetString(plain, 0, plain.Length);
                try
                {
                    // The parts are read as alternating key and value, and the loop runs
                    // parts.Length / 2 times. For example, five parts give the pairs (0,1) and
                    // (2,3), and part 4 is ignored.
                    string[] parts = text.Split(new char[] { '|' });
                    for (int i = 0; i < parts.Length / 2; i++)
                    {
                        // Unknown keys are skipped. If a key appears twice, the later value wins,
                        // and a field whose key is absent keeps its constructor default.
                        if (parts[i * 2] == ActivationLicenseProvider.ConfigKeys.MajorKey)
                        {
                            this.Major = System.Convert.ToInt32(parts[i * 2 + 1]);
                        }
                        else if (parts[i * 2] == ActivationLicenseProvider.ConfigKeys.MinorKey)
                        {
                            this.Minor = System.Convert.ToInt32(parts[i * 2 + 1]);
                        }
                        else if (parts[i * 2] == ActivationLicenseProvider.ConfigKeys.EditionKey)
                        {
                            this.Edition = System.Convert.ToInt32(parts[i * 2 + 1]);
                        }
                        else if (parts[i * 2] == ActivationLicenseProvider.ConfigKeys.LimitKey)
                        {
                            this.Limit = System.Convert.ToInt32(parts[i * 2 + 1]);
                        }
                        else if (parts[i * 2] == ActivationLicenseProvider.ConfigKeys.SerialKey)
                        {
                            this.Serial = System.Convert.ToUInt64(parts[i * 2 + 1]);
                        }
                        else if (parts[i * 2] == ActivationLicenseProvider.ConfigKeys.StartDateKey)
                        {
                            // Dates are read by fixed positions: characters 0-3 are the year, 4-5
                            // the month, and 6-7 the day. A value shorter than eight characters,
                            // non-digits, or an impossible date throws, and Load then returns
                            // false.
                            this.StartDate = new System.DateTime(System.Convert.ToInt32(parts[i * 2 + 1].Substring(0, 4)), System.Convert.ToInt32(parts[i * 2 + 1].Substring(4, 2)), System.Convert.ToInt32(parts[i * 2 + 1].Substring(6, 2)));
                        }
                        else if (parts[i * 2] == ActivationLicenseProvider.ConfigKeys.ExpiryDateKey)
                        {
                            this.ExpiryDate = new System.DateTime(System.Convert.ToInt32(parts[i * 2 + 1].Substring(0, 4)), System.Convert.ToInt32(parts[i * 2 + 1].Substring(4, 2)), System.Convert.ToInt32(parts[i * 2 + 1].Substring(6, 2)));
                        }
                        else if (parts[i * 2] == ActivationLicenseProvider.ConfigKeys.OwnerKey)
                        {
                            this.Owner = parts[i * 2 + 1];
                        }
                    }
                }
                catch
                {
                    // Any conversion failure returns false. Fields assigned from earlier pairs
                    // keep their new values, so the object can be left partly updated.
                    return false;
                }
                return true;
            }

            /// <summary>
            /// Returns true only for an exact, case-sensitive match with the string from
            /// GetString(5072). A null argument gives false.
            /// </summary>
            internal bool IsReservedValue(string text)
            {
                if (text == Localization.EmbeddedBlockVerifier.GetString(5072))
                {
                    return true;
                }
                return false;
            }

            /// <summary>
            /// ParseInt, ParseULong and ParseDate repeat the conversions Load performs inline.
            /// Convert.ToInt32 returns 0 for null and throws FormatException for non-numeric text.
            /// </summary>
            internal int ParseInt(string text)
            {
                return System.Convert.ToInt32(text);
            }

            internal ulong ParseULong(string text)
            {
                return System.Convert.ToUInt64(text);
            }

            /// <summary>
            /// Uses the same eight-character layout as Load. Text shorter than eight characters
            /// throws ArgumentOutOfRangeException from Substring.
            /// </summary>
            internal System.DateTime ParseDate(string text)
            {
                string year = text.Substring(0, 4);
                string month = text.Substring(4, 2);
                string day = text.Substring(6, 2);
                return new System.DateTime(System.Convert.ToInt32(year), System.Convert.ToInt32(month), System.Convert.ToInt32(day));
            }

            internal string Save(byte[] key, byte[] iv)
            {
                // Resetting buffer makes AppendKey skip its separator for the first key. Without
                // this reset, a second Save would append to the Base64 result of the previous
                // call.
                this.buffer = "";
                // Each field is written as its key followed by its value. Load matches by key, so
                // it does not depend on this order.
                this.AppendKey(ActivationLicenseProvider.ConfigKeys.MajorKey);
                this.AppendValue(this.Major);
                this.AppendKey(ActivationLicenseProvider.ConfigKeys.MinorKey);
                this.AppendValue(this.Minor);
                this.AppendKey(ActivationLicenseProvider.ConfigKeys.EditionKey);
                this.AppendValue(this.Edition);
                this.AppendKey(ActivationLicenseProvider.ConfigKeys.LimitKey);
                this.AppendValue(this.Limit);
                this.AppendKey(ActivationLicenseProvider.ConfigKeys.SerialKey);
                this.AppendValue(this.Serial);
                this.AppendKey(ActivationLicenseProvider.ConfigKeys.StartDateKey);
                this.AppendValue(this.StartDate);
                this.AppendKey(ActivationLicenseProvider.ConfigKeys.ExpiryDateKey);
                this.AppendValue(this.ExpiryDate);
                this.AppendKey(ActivationLicenseProvider.ConfigKeys.OwnerKey);
                this.AppendValue(this.Owner);
                // The text is encoded as UTF-16, two bytes per character, before encryption,
                // matching the decoding in Load.
                byte[] plain = new UnicodeEncoding().GetBytes(this.buffer);
                RijndaelManaged rijndael = new RijndaelManaged();
                rijndael.Mode = CipherMode.CBC;
                ICryptoTransform transform = rijndael.CreateEncryptor(key, iv);
                MemoryStream memory = new MemoryStream();
                CryptoStream crypto = new CryptoStream(memory, transform, CryptoStreamMode.Write);
                crypto.Write(plain, 0, plain.Length);
                crypto.FlushFinalBlock();
                byte[] encrypted = memory.ToArray();
                memory.Close();
                crypto.Close();
                // The Base64 ciphertext replaces the plaintext in buffer and is also the return
                // value.
                this.buffer = System.Convert.ToBase64String(encrypted);
                return this.buffer;
            }

            /// <summary>
            /// Puts the separator from GetString(5076) before every key except the first one, which
            /// it recognises by an empty buffer.
            /// </summary>
            internal void AppendKey(string key)
            {
                if (this.buffer.Length > 0)
                {
                    this.buffer = this.buffer + Localization.EmbeddedBlockVerifier.GetString(5076);
                }
                this.buffer = this.buffer + key;
            }

            /// <summary>
            /// Every value is preceded by the separator from GetString(5080) and is then formatted
            /// according to its runtime type.
            /// </summary>
            internal void AppendValue(object value)
            {
                this.buffer = this.buffer + Localization.EmbeddedBlockVerifier.GetString(5080);
                if (value is int)
                {
                    this.buffer = this.buffer + ((int)value).ToString();
                    return;
                }
                if (value is System.DateTime)
                {
                    // Year, month and day are each formatted with their own format string and
                    // written with nothing between them. Load reads dates back by fixed character
                    // positions, so these three format strings decide whether a saved date can be
                    // loaded.
                    this.buffer = this.buffer + ((System.DateTime)value).Year.ToString(Localization.EmbeddedBlockVerifier.GetString(5084)) + ((System.DateTime)value).Month.ToString(Localization.EmbeddedBlockVerifier.GetString(5088)) + ((System.DateTime)value).Day.ToString(Localization.EmbeddedBlockVerifier.GetString(5092));
                    return;
                }
                if (value is ulong)
                {
                    this.buffer = this.buffer + ((ulong)value).ToString();
                    return;
                }
                // Strings such as Owner are appended unchanged.
                if (value is string)
                {
                    this.buffer = this.buffer + value.ToString();
                    return;
                }
                // Any value that is not an int, DateTime, ulong or string throws, including null,
                // so a null Owner makes Save throw.
                throw new System.Exception(Localization.EmbeddedBlockVerifier.GetString(5096));
            }
        }

        /// <summary>
        /// Key names are static strings read from GetString when the type is first initialised.
        /// LicenseData writes and matches only the eight keys from MajorKey through OwnerKey.
        /// </summary>
        internal class ConfigKeys
        {
            internal static string ReservedKey01 = Localization.EmbeddedBlockVerifier.GetString(4936);
            internal static string ReservedKey02 = Localization.EmbeddedBlockVerifier.GetString(4940);
            internal static string ReservedKey03 = Localization.EmbeddedBlockVerifier.GetString(4944);
            internal static string ReservedKey04 = Localization.EmbeddedBlockVerifier.GetString(4948);
            internal static string ReservedKey05 = Localization.EmbeddedBlockVerifier.GetString(4952);
            internal static string ReservedKey06 = Localization.EmbeddedBlockVerifier.GetString(4956);
            internal static string ReservedKey07 = Localization.EmbeddedBlockVerifier.GetString(4960);
            internal static string ReservedKey08 = Localization.EmbeddedBlockVerifier.GetString(4964);
            internal static string ReservedKey09 = Localization.EmbeddedBlockVerifier.GetString(4968);
            internal static string ReservedKey10 = Localization.EmbeddedBlockVerifier.GetString(4972);
            internal static string ReservedKey11 = Localization.EmbeddedBlockVerifier.GetString(4976);
            internal static string ReservedKey12 = Localization.EmbeddedBlockVerifier.GetString(4980);
            internal static string ReservedKey13 = Localization.EmbeddedBlockVerifier.GetString(4984);
            internal static string ReservedKey14 = Localization.EmbeddedBlockVerifier.GetString(4988);
            internal static string ReservedKey15 = Localization.EmbeddedBlockVerifier.GetString(4992);
            internal static string ReservedKey16 = Localization.EmbeddedBlockVerifier.GetString(4996);
            internal static string ReservedKey17 = Localization.EmbeddedBlockVerifier.GetString(5000);
            internal static string ReservedKey18 = Localization.EmbeddedBlockVerifier.GetString(5004);
            internal static string ReservedKey19 = Localization.EmbeddedBlockVerifier.GetString(5008);
            internal static string ReservedKey20 = Localization.EmbeddedBlockVerifier.GetString(5012);
            internal static string ReservedKey21 = Localization.EmbeddedBlockVerifier.GetString(5016);
            internal static string ReservedKey22 = Localization.EmbeddedBlockVerifier.GetString(5020);
            internal static string ReservedKey23 = Localization.EmbeddedBlockVerifier.GetString(5024);
            internal static string ReservedKey24 = Localization.EmbeddedBlockVerifier.GetString(5028);
            /// <summary>
            /// These fields are not readonly, so an assignment elsewhere would change both what
            /// Save writes and what Load recognises.
            /// </summary>
            internal static string MajorKey = Localization.EmbeddedBlockVerifier.GetString(5032);
            internal static string MinorKey = Localization.EmbeddedBlockVerifier.GetString(5036);
            internal static string EditionKey = Localization.EmbeddedBlockVerifier.GetString(5040);
            internal static string LimitKey = Localization.EmbeddedBlockVerifier.GetString(5044);
            internal static string SerialKey = Localization.EmbeddedBlockVerifier.GetString(5048);
            internal static string StartDateKey = Localization.EmbeddedBlockVerifier.GetString(5052);
            internal static string ExpiryDateKey = Localization.EmbeddedBlockVerifier.GetString(5056);
            internal static string OwnerKey = Localization.EmbeddedBlockVerifier.GetString(5060);
            internal static string ReservedKey25 = Localization.EmbeddedBlockVerifier.GetString(5064);
            internal static string ReservedKey26 = Localization.EmbeddedBlockVerifier.GetString(5068);
        }
    }
}
