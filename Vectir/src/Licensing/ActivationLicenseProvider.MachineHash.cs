/*
 * Builds a text code from up to ten source values in two variants, each run under the shared
 * LockObject so calls to either method never overlap. Six flags each pick, per step, either an MD5
 * of a source value (digest bytes 3 and 11) or an MD5 of the text built so far (other byte
 * positions). Each chosen byte is formatted with a string from EmbeddedBlockVerifier.GetString and
 * followed by a separator, except in the last step. Steps run in the order as, e, ap, aq, ar, at,
 * so every fallback segment depends on all earlier segments.
 */
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using Localization;

namespace Licensing
{
	internal partial class ActivationLicenseProvider : global::System.ComponentModel.LicenseProvider
	{
		/// <summary>
		/// Steps run in the order as, e, ap, aq, ar, at, not in parameter order; reordering them
		/// changes the result whenever any fallback branch hashes the accumulated text.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static string ComputeHashStringA(bool e, bool ap, bool aq, bool ar, bool @as, bool at)
		{
			lock (LockObject)
			{
				// Both branches of the first step assign text, so the empty string is never
				// hashed.
				string text = "";
				// One MD5 instance serves every step, because each ComputeHash call hashes only
				// the bytes it is given and returns a full 16-byte digest.
				MD5 md = new MD5CryptoServiceProvider();
				if (@as)
				{
					// Digest indices range from 0 to 15, so bytes 3 and 11 are always present.
					byte[] array = md.ComputeHash(GetHashEncoding().GetBytes(GetSourceValue1()));
					text = array[3].ToString(EmbeddedBlockVerifier.GetString(4424));
					text = text + array[11].ToString(EmbeddedBlockVerifier.GetString(4428)) + EmbeddedBlockVerifier.GetString(4432);
				}
				else
				{
					// With @as false, the text starts from this fixed string, which the fallback
					// steps then hash.
					text = EmbeddedBlockVerifier.GetString(4436);
				}
				if (e)
				{
					byte[] array2 = md.ComputeHash(GetHashEncoding().GetBytes(GetSourceValue2()));
					text += array2[3].ToString(EmbeddedBlockVerifier.GetString(4440));
					text = text + array2[11].ToString(EmbeddedBlockVerifier.GetString(4444)) + EmbeddedBlockVerifier.GetString(4448);
				}
				else
				{
					// Fallback chaining example: with all flags false, text is the fixed start S,
					// this step hashes S and appends bytes 6 and 7, and the next fallback hashes
					// that longer text.
					byte[] array3 = md.ComputeHash(GetHashEncoding().GetBytes(text));
					text += array3[6].ToString(EmbeddedBlockVerifier.GetString(4452));
					text = text + array3[7].ToString(EmbeddedBlockVerifier.GetString(4456)) + EmbeddedBlockVerifier.GetString(4460);
				}
				if (ap)
				{
					byte[] array4 = md.ComputeHash(GetHashEncoding().GetBytes(GetSourceValue3()));
					text += array4[3].ToString(EmbeddedBlockVerifier.GetString(4464));
					text = text + array4[11].ToString(EmbeddedBlockVerifier.GetString(4468)) + EmbeddedBlockVerifier.GetString(4472);
				}
				else
				{
					byte[] array5 = md.ComputeHash(GetHashEncoding().GetBytes(text));
					// Index 15 is the last byte of the digest.
					text += array5[15].ToString(EmbeddedBlockVerifier.GetString(4476));
					text = text + array5[7].ToString(EmbeddedBlockVerifier.GetString(4480)) + EmbeddedBlockVerifier.GetString(4484);
				}
				if (aq)
				{
					byte[] array6 = md.ComputeHash(GetHashEncoding().GetBytes(GetSourceValue4()));
					text += array6[3].ToString(EmbeddedBlockVerifier.GetString(4488));
					text = text + array6[11].ToString(EmbeddedBlockVerifier.GetString(4492)) + EmbeddedBlockVerifier.GetString(4496);
				}
				else
				{
					byte[] array7 = md.ComputeHash(GetHashEncoding().GetBytes(text));
					text += array7[2].ToString(EmbeddedBlockVerifier.GetString(4500));
					text = text + array7[14].ToString(EmbeddedBlockVerifier.GetString(4504)) + EmbeddedBlockVerifier.GetString(4508);
				}
				if (ar)
				{
					byte[] array8 = md.ComputeHash(GetHashEncoding().GetBytes(GetSourceValue5()));
					text += array8[3].ToString(EmbeddedBlockVerifier.GetString(4512));
					text = text + array8[11].ToString(EmbeddedBlockVerifier.GetString(4516)) + EmbeddedBlockVerifier.GetString(4520);
				}
				else
				{
					// This step uses Encoding.Unicode rather than GetHashEncoding(), as do both
					// branches of the last step; changing the encoding changes the digest and so
					// the result.
					byte[] array9 = md.ComputeHash(Encoding.Unicode.GetBytes(text));
					text += array9[1].ToString(EmbeddedBlockVerifier.GetString(4524));
					text = string.Concat(new string[]
					{
						text,
						array9[9].ToString(EmbeddedBlockVerifier.GetString(4528)),
						EmbeddedBlockVerifier.GetString(4532)
					});
				}
				// The final step appends no trailing separator, so the text ends with a formatted
				// byte.
				if (at)
				{
					byte[] array10 = md.ComputeHash(Encoding.Unicode.GetBytes(GetSourceValue6()));
					text += array10[3].ToString(EmbeddedBlockVerifier.GetString(4536));
					text = text + array10[11].ToString(EmbeddedBlockVerifier.GetString(4540));
				}
				else
				{
					byte[] array11 = md.ComputeHash(Encoding.Unicode.GetBytes(text));
					text += array11[6].ToString(EmbeddedBlockVerifier.GetString(4544));
					text = text + array11[8].ToString(EmbeddedBlockVerifier.GetString(4548));
				}
				return text;
			}
		}

		/// <summary>
		/// Same six-step layout as ComputeHashStringA, with GetSourceValue7 to 10 feeding the ap,
		/// aq, ar and at steps and format strings read from its own indices.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static string ComputeHashStringB(bool e, bool ap, bool aq, bool ar, bool @as, bool at)
		{
			object obj = LockObject;
			// The result is assigned inside the lock and returned after the lock is released.
			string result;
			lock (obj)
			{
				string text = "";
				// As in ComputeHashStringA, one MD5 instance is reused for every step.
				MD5 md = new MD5CryptoServiceProvider();
				if (@as)
				{
					byte[] array = md.ComputeHash(GetHashEncoding().GetBytes(GetSourceValue1()));
					text = array[3].ToString(EmbeddedBlockVerifier.GetString(4552));
					text = text + array[11].ToString(EmbeddedBlockVerifier.GetString(4556)) + EmbeddedBlockVerifier.GetString(4560);
				}
				else
				{
					// With @as false, text starts from a fixed string that differs in index from
					// the one in ComputeHashStringA.
					text = EmbeddedBlockVerifier.GetString(4564);
				}
				if (e)
				{
					byte[] array2 = md.ComputeHash(GetHashEncoding().GetBytes(GetSourceValue2()));
					text += array2[3].ToString(EmbeddedBlockVerifier.GetString(4568));
					text = text + array2[11].ToString(EmbeddedBlockVerifier.GetString(4572)) + EmbeddedBlockVerifier.GetString(4576);
				}
				else
				{
					byte[] array3 = md.ComputeHash(GetHashEncoding().GetBytes(text));
					text += array3[6].ToString(EmbeddedBlockVerifier.GetString(4580));
					text = text + array3[7].ToString(EmbeddedBlockVerifier.GetString(4584)) + EmbeddedBlockVerifier.GetString(4588);
				}
				if (ap)
				{
					byte[] array4 = md.ComputeHash(GetHashEncoding().GetBytes(GetSourceValue7()));
					text += array4[3].ToString(EmbeddedBlockVerifier.GetString(4592));
					text = text + array4[11].ToString(EmbeddedBlockVerifier.GetString(4596)) + EmbeddedBlockVerifier.GetString(4600);
				}
				else
				{
					byte[] array5 = md.ComputeHash(GetHashEncoding().GetBytes(text));
					text += array5[15].ToString(EmbeddedBlockVerifier.GetString(4604));
					text = text + array5[7].ToString(EmbeddedBlockVerifier.GetString(4608)) + EmbeddedBlockVerifier.GetString(4612);
				}
				if (aq)
				{
					byte[] array6 = md.ComputeHash(GetHashEncoding().GetBytes(GetSourceValue8()));
					text += array6[3].ToString(EmbeddedBlockVerifier.GetString(4616));
					text = text + array6[11].ToString(EmbeddedBlockVerifier.GetString(4620)) + EmbeddedBlockVerifier.GetString(4624);
				}
				else
				{
					byte[] array7 = md.ComputeHash(GetHashEncoding().GetBytes(text));
					text += array7[2].ToString(EmbeddedBlockVerifier.GetString(4628));
					text = string.Concat(new string[]
					{
						text,
						array7[14].ToString(EmbeddedBlockVerifier.GetString(4632)),
						EmbeddedBlockVerifier.GetString(4636)
					});
				}
				if (ar)
				{
					byte[] array8 = md.ComputeHash(GetHashEncoding().GetBytes(GetSourceValue9()));
					text += array8[3].ToString(EmbeddedBlockVerifier.GetString(4640));
					text = text + array8[11].ToString(EmbeddedBlockVerifier.GetString(4644)) + EmbeddedBlockVerifier.GetString(4648);
				}
				else
				{
					// Unlike the matching step in ComputeHashStringA, this fallback encodes text
					// with GetHashEncoding(), not Unicode.
					byte[] array9 = md.ComputeHash(GetHashEncoding().GetBytes(text));
					text += array9[1].ToString(EmbeddedBlockVerifier.GetString(4652));
					text = text + array9[9].ToString(EmbeddedBlockVerifier.GetString(4656)) + EmbeddedBlockVerifier.GetString(4660);
				}
				if (at)
				{
					// GetSourceValue10 is encoded with GetHashEncoding(), whereas
					// ComputeHashStringA encodes GetSourceValue6 as Unicode in this position.
					byte[] array10 = md.ComputeHash(GetHashEncoding().GetBytes(GetSourceValue10()));
					text += array10[3].ToString(EmbeddedBlockVerifier.GetString(4664));
					text = text + array10[11].ToString(EmbeddedBlockVerifier.GetString(4668));
				}
				else
				{
					// This is the only step in ComputeHashStringB that encodes with
					// Encoding.Unicode.
					byte[] array11 = md.ComputeHash(Encoding.Unicode.GetBytes(text));
					text += array11[6].ToString(EmbeddedBlockVerifier.GetString(4672));
					text = text + array11[8].ToString(EmbeddedBlockVerifier.GetString(4676));
				}
				result = text;
			}
			return result;
		}
	}
}
