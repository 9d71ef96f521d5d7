/*
 * Implements RSA over ActivationLicenseProvider.BigNumber, holding a key in eight BigNumber fields
 * that either FromXmlString or ImportParameters fills. Those fields must be loaded before use.
 * ApplyPublicKey and ApplyPrivateKey do the raw modular exponentiation, and every other operation
 * ends in one of them. EncryptPkcs1 and DecryptPkcs1 add and strip a 00 02 padded block.
 * SignWithHashKind and VerifySignature build and check a 00 01 FF padded block. The field keySize
 * is a byte count and fixes the length of every block, input and output.
 */
using System;
using Localization;

namespace Licensing {
    internal partial class ActivationLicenseProvider : System.ComponentModel.LicenseProvider {
        internal partial class CustomRsa : System.Security.Cryptography.RSA {

            /// <summary>
            /// Reads key elements from XML text, storing each recognised element's base64 content
            /// as a BigNumber in the matching field.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public override void FromXmlString(string xml) {
                System.IO.StringReader stringReader = new System.IO.StringReader(xml);
                System.Xml.XmlTextReader reader = new System.Xml.XmlTextReader(stringReader);
                // With no resolver, the reader fetches no external resources named in the
                // document.
                reader.XmlResolver = null;

                System.Xml.XmlNodeType nodeType;
                BigNumber empty = null;
                // Clears all eight fields first, so any element missing from the XML leaves its
                // field null instead of a value from an earlier key. ApplyPublicKey tests
                // TransformStage1 for null, and ApplyPrivateKey tests TransformStage8.
                TransformStage8 = null;
                TransformStage1 = TransformStage2 = TransformStage3 = TransformStage4 = TransformStage5 = TransformStage6 = TransformStage7 = empty;

                // MoveToContent skips whitespace, comments and processing instructions, and
                // returns None at the end of input, which ends the loop.
                while ((nodeType = CustomRsa.MoveToContent5(reader)) != System.Xml.XmlNodeType.None) {
                    switch (nodeType) {
                        case System.Xml.XmlNodeType.Element:
                            string name = (string)CustomRsa.GetElementName(reader);
                            // Each candidate name is compared with the element name without regard
                            // to case. On a match, TryReadBigNumber consumes the element's text,
                            // and continue restarts the while loop. The targets run in the same
                            // order ImportParameters fills them: TransformStage1 takes the
                            // modulus, TransformStage2 the exponent and TransformStage8 D.
                            if (this.TryReadBigNumber(reader, name, EmbeddedBlockVerifier.GetString(5436), ref TransformStage1)) {
                                continue;
                            } else if (this.TryReadBigNumber(reader, name, EmbeddedBlockVerifier.GetString(5440), ref TransformStage2)) {
                                continue;
                            } else if (this.TryReadBigNumber(reader, name, EmbeddedBlockVerifier.GetString(5444), ref TransformStage3)) {
                                continue;
                            } else if (this.TryReadBigNumber(reader, name, EmbeddedBlockVerifier.GetString(5448), ref TransformStage4)) {
                                continue;
                            } else if (this.TryReadBigNumber(reader, name, EmbeddedBlockVerifier.GetString(5452), ref TransformStage5)) {
                                continue;
                            } else if (this.TryReadBigNumber(reader, name, EmbeddedBlockVerifier.GetString(5456), ref TransformStage6)) {
                                continue;
                            } else if (this.TryReadBigNumber(reader, name, EmbeddedBlockVerifier.GetString(5460), ref TransformStage7)) {
                                continue;
                            } else if (this.TryReadBigNumber(reader, name, EmbeddedBlockVerifier.GetString(5464), ref TransformStage8)) {
                                continue;
                            } else
                                CustomRsa.ReadTextValue(reader);
                            // Reached only for an element that matched no name; the ReadTextValue
                            // call above reads its text. A container such as the root has no text
                            // of its own, so the loop then reaches its child elements.
                            break;
                        // Closing tags of container elements are consumed here, so MoveToContent
                        // can advance past them.
                        case System.Xml.XmlNodeType.EndElement:
                            CustomRsa.ConsumeEndElement(reader);
                            break;
                        // Any other node MoveToContent stops on, such as loose text, aborts with
                        // ArgumentException and leaves the fields read so far in place.
                        default:
                            throw new System.ArgumentException();
                    }
                }
            }

            /// <summary>
            /// Modulus and Exponent are always wrapped. Each private component stays null when its
            /// array is null, so a public-only import gives a key that serves ApplyPublicKey but
            /// makes ApplyPrivateKey throw.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public override void ImportParameters(System.Security.Cryptography.RSAParameters parameters) {
                TransformStage1 = new BigNumber(parameters.Modulus);
                TransformStage2 = new BigNumber(parameters.Exponent);
                TransformStage3 = parameters.P != null ? new BigNumber(parameters.P) : null;
                TransformStage4 = parameters.Q != null ? new BigNumber(parameters.Q) : null;
                TransformStage5 = parameters.DP != null ? new BigNumber(parameters.DP) : null;
                TransformStage6 = parameters.DQ != null ? new BigNumber(parameters.DQ) : null;
                TransformStage7 = parameters.InverseQ != null ? new BigNumber(parameters.InverseQ) : null;
                TransformStage8 = parameters.D != null ? new BigNumber(parameters.D) : null;
            }

            /// <summary>
            /// Converts the fields back to byte arrays with GetBytes. The six private components
            /// are included only when includePrivateParameters is true.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public override System.Security.Cryptography.RSAParameters ExportParameters(bool includePrivateParameters) {
                System.Security.Cryptography.RSAParameters parameters = new System.Security.Cryptography.RSAParameters();
                parameters.Modulus = TransformStage1.GetBytes();
                parameters.Exponent = (byte[])TransformStage2.GetBytes();

                if (includePrivateParameters) {
                    parameters.P = TransformStage3.GetBytes();
                    parameters.Q = (byte[])TransformStage4.GetBytes();
                    parameters.DP = (byte[])TransformStage5.GetBytes();
                    parameters.DQ = (byte[])TransformStage6.GetBytes();
                    parameters.InverseQ = (byte[])TransformStage7.GetBytes();
                    parameters.D = (byte[])TransformStage8.GetBytes();
                }

                return parameters;
            }

            /// <summary>
            /// Computes data^e mod n using TransformStage2 as e and TransformStage1 as n. The input
            /// must be exactly keySize bytes, and its numeric value must be below the modulus, or
            /// ArgumentException is thrown.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public byte[] ApplyPublicKey(byte[] data) {
                if (data.Length != keySize)
                    throw new System.ArgumentException(EmbeddedBlockVerifier.GetString(5468));

                if (CustomRsa.IsSameReference(TransformStage1, null))
                    throw new System.ArgumentException(EmbeddedBlockVerifier.GetString(5472));

                BigNumber value = new BigNumber(data);
                if (value >= TransformStage1)
                    throw new System.ArgumentException(EmbeddedBlockVerifier.GetString(5476));

                // Worked example: with modulus 33 and exponent 3, an input value of 2 yields 8.
                value = value.ModPow(TransformStage2, TransformStage1);
                byte[] result = (byte[])value.GetBytes();

                // The exponentiation result can have fewer bytes than the modulus. Padding back to
                // keySize keeps the leading zero bytes that DecryptPkcs1 and VerifySignature check
                // at block[0].
                return LeftPadToLength(result, keySize);
            }

            /// <summary>
            /// Same checks as ApplyPublicKey, but it raises the value to TransformStage8 modulo
            /// TransformStage1. P, Q, DP, DQ and InverseQ are not read here, so only D and the
            /// modulus are needed.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public byte[] ApplyPrivateKey(byte[] data) {
                if (data.Length != keySize)
                    throw new System.ArgumentException(EmbeddedBlockVerifier.GetString(5480));

                if (CustomRsa.IsSameReference(TransformStage8, null))
                    throw new System.ArgumentException(EmbeddedBlockVerifier.GetString(5484));

                BigNumber value = new BigNumber(data);

                if (CustomRsa.IsGreaterOrEqual(value, TransformStage1))
                    throw new System.ArgumentException(EmbeddedBlockVerifier.GetString(5488));

                value = (BigNumber)CustomRsa.ModularPower(value, TransformStage8, TransformStage1);

                byte[] result = (byte[])value.GetBytes();

                return LeftPadToLength(result, keySize);
            }

            /// <summary>
            /// Returns false when P times Q differs from the modulus. Otherwise it forms phi =
            /// (P-1)(Q-1) and returns true only when ModInverse of the exponent and phi yields 1.
            /// For example, P = 3 and Q = 11 require a modulus of 33 and give phi = 20. P and Q
            /// must be loaded.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public bool IsKeyConsistent() {
                BigNumber product = (BigNumber)CustomRsa.Multiply(TransformStage3, TransformStage4);
                if (CustomRsa.NotEqual(product, TransformStage1))
                    return false;

                BigNumber pMinusOne = (BigNumber)CustomRsa.Subtract(TransformStage3, CustomRsa.FromInt32(1));
                BigNumber qMinusOne = TransformStage4 - (BigNumber)1;
                BigNumber phi = (BigNumber)CustomRsa.Multiply(pMinusOne, qMinusOne);
                BigNumber inverse = (BigNumber)CustomRsa.ModInverse(TransformStage2, phi);

                if (CustomRsa.NotEqualToUInt(inverse, 1u))
                    return false;

                return true;
            }

            /// <summary>
            /// Pads data into a keySize block laid out as 00 02, random filler, 00, then the data,
            /// and applies the public key. OAEP is refused with ArgumentException.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public byte[] EncryptPkcs1(byte[] data, bool useOaep) {
                if (useOaep)
                    throw new System.ArgumentException(EmbeddedBlockVerifier.GetString(5492));

                int dataLength = data.Length;

                int paddingLength = keySize - 3 - dataLength;
                // At least 8 filler bytes are required, so data can be at most keySize - 11 bytes.
                // A 128-byte key accepts up to 117 bytes.
                if (paddingLength < 8)
                    throw new System.ArgumentException(EmbeddedBlockVerifier.GetString(5496));

                byte[] block = new byte[keySize];
                block[0] = 0;
                block[1] = 2;
                byte[] padding = new byte[paddingLength];
                // The filler is drawn as nonzero bytes because DecryptPkcs1 treats the first zero
                // after the 00 02 header as the end of the filler.
                System.Security.Cryptography.RNGCryptoServiceProvider random = new System.Security.Cryptography.RNGCryptoServiceProvider();
                random.GetNonZeroBytes(padding);

                for (int i = 0; i < paddingLength; i++) {
                    if (padding[i] == 0)
                        padding[i] = (byte)i;
                    if ((byte)i == 0)
                        padding[i] = 0x01;
                }

                // Example with keySize 128 and 20 data bytes: paddingLength is 105, the filler
                // fills positions 2 to 106, position 107 is the zero separator and the data fills
                // positions 108 to 127.
                System.Array.Copy(padding, 0, block, 2, paddingLength);
                block[paddingLength + 2] = 0;
                System.Array.Copy(data, 0, block, paddingLength + 3, dataLength);
                return this.ApplyPublicKey(block);
            }

            /// <summary>
            /// Reverses EncryptPkcs1. It applies the private key, requires the 00 02 header and
            /// returns the bytes after the first zero separator. OAEP is refused.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public byte[] DecryptPkcs1(byte[] data, bool useOaep) {
                if (useOaep)
                    throw new System.ArgumentException(EmbeddedBlockVerifier.GetString(5500));

                byte[] block = this.ApplyPrivateKey(data);

                if (block[0] != 0 || block[1] != 2)
                    throw new System.ArgumentException(EmbeddedBlockVerifier.GetString(5504));

                // The scan starts after the header and stops before the last byte, so a returned
                // result always has at least one byte. If no zero is found, the method throws. For
                // a 128-byte block with its first zero at index 107, it returns the 20 bytes from
                // index 108.
                for (int length = block.Length, index = 2; index < length - 1; index++) {
                    if (block[index] == 0) {
                        index++;
                        int resultLength = length - index;
                        byte[] result = new byte[resultLength];
                        System.Array.Copy(block, index, result, 0, resultLength);
                        return result;
                    }
                }

                throw new System.ArgumentException(EmbeddedBlockVerifier.GetString(5508));
            }

            /// <summary>
            /// Compares hashName without regard to case against what CustomRsa.MapNameToOid
            /// returns, so callers pass the identifier in that mapped form. Only Md5 and Sha1 are
            /// recognised here; other kinds are reachable only through SignWithHashKind or
            /// VerifySignature directly.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public HashKind ParseHashKind(string hashName) {
                HashKind kind;
                if (string.Compare(hashName, (string)CustomRsa.MapNameToOid(EmbeddedBlockVerifier.GetString(5512)), true) == 0)
                    kind = HashKind.Md5;
                else if (string.Compare(hashName, (string)CustomRsa.MapNameToOid(EmbeddedBlockVerifier.GetString(5516)), true) == 0)
                    kind = HashKind.Sha1;
                else
                    throw new System.ArgumentException(EmbeddedBlockVerifier.GetString(5520));

                return kind;
            }

            /// <summary>
            /// Resolves the name to a HashKind; names ParseHashKind does not recognise throw before
            /// any signing.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public byte[] SignWithHashName(byte[] digest, string hashName) {
                HashKind kind = this.ParseHashKind(hashName);
                return this.SignWithHashKind(digest, kind);
            }

            /// <summary>
            /// Builds a 00 01, FF filler, 00, payload block and applies the private key. The
            /// payload is the raw digest for None. For the MD kinds it is an 18-byte prefix plus a
            /// 16-byte digest, totalling 34 bytes. For Sha1 it is a 15-byte prefix plus a 20-byte
            /// digest, totalling 35 bytes.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public byte[] SignWithHashKind(byte[] digest, HashKind kind) {
                int digestLength = digest.Length;
                int paddingLength = 0;

                switch (kind) {
                    case HashKind.None:
                        // For None the digest length is not checked; it only has to leave room for
                        // 8 filler bytes.
                        paddingLength = keySize - 3 - digestLength;
                        break;
                    case HashKind.Md2:
                    case HashKind.Md4:
                    case HashKind.Md5:
                        if (digestLength != 16)
                            throw new System.ArgumentException(EmbeddedBlockVerifier.GetString(5524));

                        paddingLength = keySize - 3 - 34;
                        break;
                    case HashKind.Sha1:
                        if (digestLength != 20)
                            throw new System.ArgumentException(EmbeddedBlockVerifier.GetString(5528));

                        paddingLength = keySize - 3 - 35;
                        break;
                }

                // Any kind not listed in the switch leaves paddingLength at 0 and is rejected
                // here. With a 128-byte key, Sha1 gives 128 - 3 - 35 = 90 filler bytes.
                if (paddingLength < 8)
                    throw new System.ArgumentException(EmbeddedBlockVerifier.GetString(5532));

                byte[] block = new byte[keySize];
                block[0] = 0;
                block[1] = 1;

                for (int i = 0; i < paddingLength; i++)
                    block[i + 2] = 0xFF;

                block[paddingLength + 2] = 0;

                switch (kind) {
                    case HashKind.None:
                        Array.Copy(digest, 0, block, paddingLength + 3, digestLength);
                        break;
                    case HashKind.Md2:
                    case HashKind.Md4:
                    case HashKind.Md5:
                        // The 18 bytes of PublicKeyBytes are copied, then the byte at offset 13 is
                        // overwritten with the numeric value of kind. One template thus serves
                        // Md2, Md4 and Md5, and VerifySignature reads that byte back.
                        Array.Copy(PublicKeyBytes, 0, block, paddingLength + 3, 18);
                        block[paddingLength + 3 + 13] = (byte)kind;
                        Array.Copy(digest, 0, block, paddingLength + 3 + 18, digestLength);
                        break;
                    case HashKind.Sha1:
                        Array.Copy(PrivateKeyBytes, 0, block, paddingLength + 3, 15);
                        Array.Copy(digest, 0, block, paddingLength + 3 + 15, digestLength);
                        break;
                }

                // The signature is the padded block raised to the private exponent, so it is
                // keySize bytes long.
                return this.ApplyPrivateKey(block);
            }

            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public bool VerifyWithHashName(byte[] digest, string hashName, byte[] signature) {
                HashKind kind = this.ParseHashKind(hashName);
                return this.VerifySignature(digest, signature, kind);
            }

            /// <summary>
            /// A wrong signature length gives false rather than an exception. ApplyPublicKey can
            /// still throw when the signature's value is not below the modulus.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public bool VerifySignature(byte[] digest, byte[] signature, HashKind kind) {
                int signatureLength = signature.Length;
                if (signatureLength != keySize)
                    return false;

                byte[] block = this.ApplyPublicKey(signature);

                if (block[0] != 0 || block[1] != 1)
                    return false;

                // Walks the FF filler until the first zero. Any other byte ends the scan and the
                // method returns false. After the zero, the remaining byte count selects the
                // layout: 34 for the MD kinds, 35 for Sha1, or the digest length when kind is
                // None.
                for (int length = block.Length, index = 2; index < length - 1; index++) {
                    byte current = block[index];
                    if (current == 0) {
                        index++;
                        int remaining = length - index;
                        // A 34-byte payload must carry the caller's kind at offset 13. That byte
                        // is then zeroed so the payload's first 18 bytes can be compared with
                        // PublicKeyBytes, matching how SignWithHashKind built it.
                        if (remaining == 34) {
                            if (block[index + 13] != (byte)kind)
                                return false;

                            block[index + 13] = 0;

                            if (!this.MatchBytes(block, index, CustomRsa.PublicKeyBytes, 0, 18))
                                return false;

                            if (!this.MatchBytes(block, index + 18, digest, 0, 16))
                                return false;

                            return true;
                        } else if (remaining == 35 && kind == HashKind.Sha1) {
                            if (!this.MatchBytes(block, index, CustomRsa.PrivateKeyBytes, 0, 15))
                                return false;

                            if (!this.MatchBytes(block, index + 15, digest, 0, 20))
                                return false;

                            return true;
                        } else
                            return remaining == digest.Length && kind == HashKind.None && this.MatchBytes(block, index, digest, 0, remaining);
                    } else if (current != 255)
                        break;
                }

                return false;
            }

            /// <summary>
            /// Hashes data with the given algorithm and signs the digest. The kind comes from the
            /// algorithm's exact runtime type, so it must be one GetHashKind accepts.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public byte[] SignDigest(byte[] data, System.Security.Cryptography.HashAlgorithm hash) {
                HashKind kind = this.GetHashKind(hash);
                byte[] digest = hash.ComputeHash(data);
                byte[] signature = this.SignWithHashKind(digest, kind);
                return signature;
            }

            /// <summary>
            /// Hashes data the same way as SignDigest and checks the signature against that digest.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public bool VerifyDigest(byte[] data, System.Security.Cryptography.HashAlgorithm hash, byte[] signature) {
                HashKind kind = this.GetHashKind(hash);
                byte[] digest = hash.ComputeHash(data);
                return this.VerifySignature(digest, signature, kind);
            }

            /// <summary>
            /// Raw public-key operation with no padding, so data must already be a keySize block
            /// below the modulus.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public override byte[] EncryptValue(byte[] data) {
                return this.ApplyPublicKey(data);
            }

            /// <summary>
            /// Raw private-key operation with no padding or header checks.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public override byte[] DecryptValue(byte[] data) {
                return this.ApplyPrivateKey(data);
            }

            /// <summary>
            /// The name comes from a fixed string index and does not depend on the loaded key.
            /// </summary>
            public override string KeyExchangeAlgorithm {
                [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                get {
                    return EmbeddedBlockVerifier.GetString(5536);
                }
            }

            public override string SignatureAlgorithm {
                [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                get {
                    return EmbeddedBlockVerifier.GetString(5540);
                }

            }

            /// <summary>
            /// keySize counts bytes, so 128 reports 1024 bits. The setter throws, so the size
            /// cannot be changed through RSA.KeySize.
            /// </summary>
            public override int KeySize {
                [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                get {
                    return keySize * 8;
                }

                [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                set {
                    throw new System.ArgumentException();
                }
            }

            /// <summary>
            /// Drops all key references so later operations fail their null checks; base.Dispose is
            /// not called.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            protected override void Dispose(bool disposing) {
                BigNumber empty = null;
                TransformStage8 = null;
                TransformStage1 = TransformStage2 = TransformStage3 = TransformStage4 = TransformStage5 = TransformStage6 = TransformStage7 = empty;
            }

            /// <summary>
            /// Compares count bytes at the two offsets and returns false on the first difference.
            /// It throws IndexOutOfRangeException if either range runs past its array.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private bool MatchBytes(byte[] first, int firstOffset, byte[] second, int secondOffset, int count) {
                for (int i = 0; i < count; i++) {
                    if (first[i + firstOffset] != second[i + secondOffset])
                        return false;
                }
                return true;
            }

            /// <summary>
            /// Inputs already at least length bytes long are returned as the same array. Shorter
            /// ones are copied right-aligned after zero bytes, so a 127-byte input with length 128
            /// gains one leading zero.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private byte[] LeftPadToLength(byte[] data, int length) {

                int dataLength = data.Length;
                if (dataLength >= length)
                    return data;

                byte[] result = new byte[length];
                int padLength = length - dataLength;

                for (int i = 0; i < padLength; i++)
                    result[i] = 0;

                Array.Copy(data, 0, result, padLength, dataLength);
                return result;
            }

            /// <summary>
            /// Encodes the number's bytes as base64, the same encoding TryReadBigNumber decodes.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private string ToBase64Text(ActivationLicenseProvider.BigNumber number) {
                byte[] bytes = (byte[])number.GetBytes();
                return System.Convert.ToBase64String(bytes);
            }

            /// <summary>
            /// Returns false without reading when the names differ, ignoring case. Otherwise it
            /// reads the element text and decodes it as base64; malformed text makes
            /// Convert.FromBase64String throw FormatException.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private bool TryReadBigNumber(System.Xml.XmlReader reader, string elementName, string expectedName, ref BigNumber target) {
                if (string.Compare(elementName, expectedName, true) != 0) {
                    return false;
                }

                string text = (string)CustomRsa.ReadTextValue(reader);
                byte[] bytes = System.Convert.FromBase64String(text);
                BigNumber number = new ActivationLicenseProvider.BigNumber(bytes);
                target = number;
                return true;
            }

            /// <summary>
            /// Matches the exact runtime type, so classes derived from the two providers are
            /// rejected with ArgumentException.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private HashKind GetHashKind(System.Security.Cryptography.HashAlgorithm hash) {
                System.Type hashType = hash.GetType();

                if (CustomRsa.IsSameReference(hashType, typeof(System.Security.Cryptography.MD5CryptoServiceProvider)))
                    return HashKind.Md5;

                if (CustomRsa.IsSameReference(hashType, typeof(System.Security.Cryptography.SHA1CryptoServiceProvider)))
                    return HashKind.Sha1;

                throw new System.ArgumentException(EmbeddedBlockVerifier.GetString(5544));
            }

            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static void InitializeRuntime() {
                Startup.Bootstrapper.Initialize();
            }

            /// <summary>
            /// These helpers take object and cast to XmlReader, so passing anything else throws
            /// InvalidCastException.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static System.Xml.XmlNodeType MoveToContent5(object reader) {
                return ((System.Xml.XmlReader)reader).MoveToContent();
            }

            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static object GetElementName(object reader) {
                return ((System.Xml.XmlReader)reader).Name;
            }

            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static object ReadTextValue(object reader) {
                return ((System.Xml.XmlReader)reader).ReadString();
            }

            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static void ConsumeEndElement(object reader) {
                ((System.Xml.XmlReader)reader).ReadEndElement();
            }

            /// <summary>
            /// object.ReferenceEquals ignores any == overload on BigNumber, so comparing with null
            /// here is a plain reference test.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static bool IsSameReference(object first, object second) {
                return object.ReferenceEquals(first, second);
            }

            /// <summary>
            /// Casts to BigNumber and returns its GetBytes result.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static object ToByteArray(object number) {
                return ((BigNumber)number).GetBytes();
            }
        }
    }
}
