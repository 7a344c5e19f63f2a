/*
 * Holds the ciphers for encrypted workbooks: an AES wrapper, and an RC4 scheme in which each
 * 1024-byte block is keyed by MD5 over a 5-byte password-derived key and the block number.
 * BiffCryptoKey derives that key from password and salt. BiffCrypter tracks block number and
 * position and re-keys at each block boundary, both when transforming bytes and when skipping
 * clear ones. BiffDecrypter checks a password against the stored verifier and decrypts record
 * bodies, while BiffEncrypter makes a new verifier and hands out keystream bytes. CryptoWriter
 * sends every write through the encrypter so the keystream stays aligned with stream positions.
 */
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;

namespace Docs.Excel
{
	/// <summary>
	/// ECB with no padding, so input must come in whole cipher blocks; ECB ignores the IV, hence
	/// null.
	/// </summary>
	internal class AES
	{
		public AES(EncryptionInfo encryptionInfo)
		{
			symmetricKey = new RijndaelManaged();
			symmetricKey.Mode = CipherMode.ECB;
			symmetricKey.Padding = System.Security.Cryptography.PaddingMode.None;
			symmetricKey.KeySize = encryptionInfo.KeySize;			
		}
		
		public ICryptoTransform CreateDecryptor(byte[] key)
		{
            return symmetricKey.CreateDecryptor(key, null);
		}
		
        public ICryptoTransform CreateEncryptor(byte[] key)
		{
			return symmetricKey.CreateEncryptor(key, null);
		}
		
		private RijndaelManaged symmetricKey;
	}
}

namespace Docs.Excel
{	
    internal class BiffCrypter
    {
        protected const int SIZE_OF_ENCRYPTED_BLOCK = 1024;

        public FilePassRecord filePass;

        protected BiffCryptoKey cryptoKey;
        protected RC4 rc4;

        /// <summary>
        /// The current 1024-byte block and how many keystream bytes are already used in it; every
        /// transform and skip advances them together.
        /// </summary>
        protected int blockNumber;
        protected int blockPos;

        public BiffCrypter()
        {
        }

        /// <summary>
        /// Keys RC4 for one block with MD5 over the 5 key bytes followed by the block number's 4
        /// bytes in BitConverter order, then restarts the position. Block 0 gives the same
        /// zero-padded 9-byte input the verifier code uses.
        /// </summary>
        public virtual void InitRC4(int blockNumber)
        {
            MD5 md5 = MD5.Create();
            byte[] hashIn = new byte[9];

            Array.Copy(cryptoKey.CryptoKey, hashIn, 5);
            Array.Copy(BitConverter.GetBytes(blockNumber), 0, hashIn, 5, 4);
            byte[] hashOut = md5.ComputeHash(hashIn);
            rc4 = new RC4(hashOut);
            blockPos = 0;
        }

        /// <summary>
        /// RC4 is symmetric, so this both encrypts and decrypts. Input crossing the block end is
        /// split: the part that fits uses the current keystream, then the next block is keyed and
        /// the rest goes through recursively, so any number of boundaries works. E.g. blockPos 1000
        /// and 50 bytes: 24 bytes now, re-key, then 26 more, leaving blockPos 26.
        /// </summary>
        public virtual byte[] CryptoProcess(byte[] inputData)
        {
            int inLen = inputData.Length;
            byte[] outData = new byte[inLen];

            // Exactly reaching 1024 stays in the current block; the next call then splits with an
            // empty first part and re-keys.
            if (blockPos + inLen > SIZE_OF_ENCRYPTED_BLOCK)
            {
                int partLen1 = SIZE_OF_ENCRYPTED_BLOCK - blockPos;
                byte[] tmpData = new byte[partLen1];

                Array.Copy(inputData, tmpData, partLen1);
                byte[] outTmpData = rc4.Encode(tmpData);
                Array.Copy(outTmpData, outData, outTmpData.Length);

                inLen -= partLen1;
                tmpData = new byte[inLen];

                Array.Copy(inputData, partLen1, tmpData, 0, inLen);

                InitRC4(++blockNumber);

                outTmpData = CryptoProcess(tmpData); 
                Array.Copy(outTmpData, 0, outData, partLen1, inLen);
            }
            else
            {
				outData = rc4.Encode(inputData);
				blockPos += inLen;
			}

            return outData;
        }

        /// <summary>
        /// Advances the keystream over bytes left in clear, with the same block split as
        /// CryptoProcess, so later bytes still get the keystream of their position.
        /// </summary>
        public void Skip(int length)
        {
            if (blockPos + length > SIZE_OF_ENCRYPTED_BLOCK)
            {
                int partLen1 = SIZE_OF_ENCRYPTED_BLOCK - blockPos;

                Skip(partLen1);
                InitRC4(++blockNumber);
                Skip(length - partLen1);
            }
            else
            {
				blockPos += length;
				rc4.Skip(length);
			}
        }
    }
}

namespace Docs.Excel
{
    /// <summary>
    /// Derives the 5-byte key. The first 5 bytes of MD5 over the UTF-16LE password plus 16 salt
    /// bytes make 21 bytes. These are repeated 16 times (336 bytes) and hashed again, keeping 5
    /// bytes, so salt must hold at least 16 bytes.
    /// </summary>
    internal class BiffCryptoKey
    {
        public byte[] CryptoKey;
        public BiffCryptoKey(byte[] salt, string password)
        {
            MD5 md5 = MD5.Create();
            byte[] passBytes = Encoding.Unicode.GetBytes(password);
            byte[] hashBuff = md5.ComputeHash(passBytes);

            byte[] hashIn = new byte[21];
            Array.Copy(hashBuff, hashIn, 5);
            Array.Copy(salt, 0, hashIn, 5, 16);

            byte[] h0 = new byte[336];
            for (int count = 0; count < 16; count++)
                Array.Copy(hashIn, 0, h0, count * 21, 21);

            hashBuff = md5.ComputeHash(h0);
            CryptoKey = new byte[5];
            Array.Copy(hashBuff, CryptoKey, 5);
        }
    }
}

namespace Docs.Excel
{
    internal class BiffDecrypter : BiffCrypter
    {
        /// <summary>
        /// A record's 4-byte header is not encrypted but still uses up keystream.
        /// </summary>
        private const int SIZE_OF_HEADER = 4;

        public BiffDecrypter() : base()
        {
            blockNumber = 0;
            blockPos = 0;
        }

        /// <summary>
        /// The key depends only on salt and password; blockNumber and blockPos stay at their
        /// default 0.
        /// </summary>
        public BiffDecrypter(FilePassRecord filePass, string password) : base()
        {
            this.filePass = filePass;
            cryptoKey = new BiffCryptoKey(filePass.salt, password);
        }

        /// <summary>
        /// Keys RC4 as for block 0 and decrypts the verifier, then its hash, with the continuing
        /// keystream. The password is accepted when MD5 of the decrypted verifier equals the
        /// decrypted hash.
        /// </summary>
        public bool EncryptionKeyVerification()
        {
            MD5 md5 = MD5.Create();
            byte[] hashIn = new byte[9];

            Array.Copy(cryptoKey.CryptoKey, hashIn, 5);

            byte[] hashOut = md5.ComputeHash(hashIn);
            rc4 = new RC4(hashOut);

            byte[] encryptedVerifier = rc4.Encode(filePass.encryptedVerifier);
            byte[] encryptedVerifierHash = rc4.Encode(filePass.encryptedVerifierHash);
            hashOut = md5.ComputeHash(encryptedVerifier);

            if (KeyEquals(encryptedVerifierHash, hashOut)) return true;

            return false;
        }

        /// <summary>
        /// Compares over key1's length, so key2 must be at least as long.
        /// </summary>
        private bool KeyEquals(byte[] key1, byte[] key2)
        {
            for (int count = 0; count < key1.Length; count++)
                if (key1[count] != key2[count]) return false;

            return true;
        }

        /// <summary>
        /// Skips the header's 4 keystream bytes, re-keying if the block ends inside them, then
        /// replaces biff.Data with the decrypted body and returns the same object.
        /// </summary>
        public GenericBiff Decrypt(GenericBiff biff)
        {
            if (SIZE_OF_HEADER + blockPos > SIZE_OF_ENCRYPTED_BLOCK)
            {
                int partLen1 = SIZE_OF_ENCRYPTED_BLOCK - blockPos;

                Skip(partLen1);
                InitRC4(++blockNumber);
                Skip(SIZE_OF_HEADER - partLen1);
            }
            else Skip(SIZE_OF_HEADER);

            biff.Data = CryptoProcess(biff.Data);

            return biff;
        }
    }
}

namespace Docs.Excel
{
    internal class BiffEncrypter : BiffCrypter
    {
        public BiffEncrypter() : base()
        {
        }

        /// <summary>
        /// Builds a new FilePass record: random 16-byte salt and verifier, the key from salt and
        /// password, and MD5 of the clear verifier as its hash. Both verifier fields are then
        /// encrypted with the block-0 keystream, the form EncryptionKeyVerification undoes.
        /// </summary>
        public void CreateFilePassRecord(string password)
        {
            filePass = new FilePassRecord();
            filePass.salt = CreateRandomArray();

            cryptoKey = new BiffCryptoKey(filePass.salt, password);

            filePass.encryptedVerifier = CreateRandomArray();
            filePass.encryptedVerifierHash = CreateEncryptedVerifierHash(filePass.encryptedVerifier);

            EncryptingVerifier(filePass);
        }

        private byte[] CreateRandomArray()
        {
            byte[] array = new byte[16];

            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(array);
            }

            return array;
        }

        private byte[] CreateEncryptedVerifierHash(byte[] encryptedVerifier)
        {
            MD5 md5 = MD5.Create();

            return md5.ComputeHash(encryptedVerifier);
        }

        private void EncryptingVerifier(FilePassRecord filePass)
        {
            MD5 md5 = MD5.Create();

            byte[] hashIn = new byte[9];

            Array.Copy(cryptoKey.CryptoKey, hashIn, 5);

            byte[] hashOut = md5.ComputeHash(hashIn);
            rc4 = new RC4(hashOut);

            filePass.encryptedVerifier = rc4.Encode(filePass.encryptedVerifier);
            filePass.encryptedVerifierHash = rc4.Encode(filePass.encryptedVerifierHash);
        }

        /// <summary>
        /// Takes count keystream bytes without data, re-keying whenever a block fills, so a caller
        /// can XOR them into a value it writes later.
        /// </summary>
        public byte[] GetBytesForEncrypt(int count)
        {
            byte[] bytes = new byte[count];

            for (int i = 0; i < count; i++)
            {
                if (blockPos == SIZE_OF_ENCRYPTED_BLOCK) InitRC4(++blockNumber);

                bytes[i] = rc4.KeyItem();
                blockPos++;
            }

            return bytes;
        }
    }
}

namespace Docs.Excel
{
    internal class CryptoWriter : WorkbookWriter
    {
        private BiffEncrypter encrypter;

        public CryptoWriter(Stream baseStream, BiffEncrypter encrypter) : base(baseStream)
        {
            this.encrypter = encrypter;
        }

        /// <summary>
        /// Clear values still use up keystream, so the encrypted bytes after them stay aligned with
        /// their positions.
        /// </summary>
        public override void NotCryptedWrite(int value)
        {
            encrypter.Skip(4);
            base.NotCryptedWrite(value);
        }

        public override void NotCryptedWrite(short value)
        {
            encrypter.Skip(2);
            base.NotCryptedWrite(value); ;
        }

        public override void NotCryptedWrite(byte[] buffer)
        {
            encrypter.Skip(buffer.Length);
            base.Write(buffer);
        }

        /// <summary>
        /// Reserves length zero bytes and saves their offset and keystream bytes; WritePended fills
        /// the reservations in first-in, first-out order.
        /// </summary>
        public override void PendingWrite(int length)
        {
            pendingWrites.Enqueue(new Pending((int)BaseStream.Position, encrypter.GetBytesForEncrypt(length)));
            base.BaseStream.Write(new byte[length], 0, length);
        }

        /// <summary>
        /// XORs the value's 4 bytes with the saved keystream (so the reservation needed at least
        /// 4), writes them over the placeholder, then returns to the end for further writes.
        /// </summary>
        public override void WritePended(int value)
        {
            Pending pending = pendingWrites.Dequeue();

            BaseStream.Seek(pending.offset, SeekOrigin.Begin);
            byte[] bytes = BitConverter.GetBytes(value);
            for (int i = 0; i < bytes.Length; i++)
                base.BaseStream.WriteByte((byte)(bytes[i] ^ pending.encryptBytes[i]));
            BaseStream.Seek(0, SeekOrigin.End);
        }

        #region Write методы
        public override void Write(bool value)
        {
            base.Write(GetEncryptedBytes(value));
        }

        public override void Write(byte value)
        {
            base.Write(GetEncryptedBytes(value));
        }

        public override void Write(char ch)
        {
            base.Write(GetEncryptedBytes(ch));
        }

        public override void Write(byte[] buffer)
        {
            base.Write(GetEncryptedBytes(buffer));
        }

        public override void Write(double value)
        {
            base.Write(GetEncryptedBytes(value));
        }

        public override void Write(char[] chars)
        {
            base.Write(GetEncryptedBytes(chars));
        }

        public override void Write(short value)
        {
            base.Write(GetEncryptedBytes(value));
        }

        public override void Write(int value)
        {
            base.Write(GetEncryptedBytes(value));
        }

        public override void Write(long value)
        {
            base.Write(GetEncryptedBytes(value));
        }

        public override void Write(sbyte value)
        {
            base.Write(GetEncryptedBytes(value));
        }

        public override void Write(float value)
        {
            base.Write(GetEncryptedBytes(value));
        }

        public override void Write(string value)
        {
            base.Write(GetEncryptedBytes(value));
        }

        public override void Write(ushort value)
        {
            base.Write(GetEncryptedBytes(value));
        }

        public override void Write(uint value)
        {
            base.Write(GetEncryptedBytes(value));
        }

        public override void Write(ulong value)
        {
            base.Write(GetEncryptedBytes(value));
        }

        //--------------------------------------------------------------------------

        private byte[] GetBytes(object value)
        {
            // Primitives go through BitConverter, strings and char arrays through the base
            // writer's encoding, and byte arrays pass unchanged. Any other type gives an empty
            // array, so nothing is written.
            if (value is byte)
            {
                byte[] b = new byte[1];
                b[0] = (byte)value;
                return b;
            }
            if (value is sbyte) return new byte[] { (byte)(sbyte)value };
            if (value is bool)	return BitConverter.GetBytes((bool)value);
            if (value is char)	return BitConverter.GetBytes((char)value);
            if (value is double)	return BitConverter.GetBytes((double)value);
            if (value is float)	return BitConverter.GetBytes((float)value);
            if (value is int)	return BitConverter.GetBytes((int)value);
            if (value is long)	return BitConverter.GetBytes((long)value);
            if (value is short)	return BitConverter.GetBytes((short)value);
            if (value is uint)	return BitConverter.GetBytes((uint)value);
            if (value is ulong)	return BitConverter.GetBytes((ulong)value);
            if (value is ushort)	return BitConverter.GetBytes((ushort)value);
            if (value is string) return encoding.GetBytes(value as string);
            if (value is char[])	return encoding.GetBytes(value as char[]);
            if (value is byte[])	return (byte[])value;
            return new byte[0];
        }

        /// <summary>
        /// The shared encrypter's block position advances by the byte count.
        /// </summary>
        private byte[] GetEncryptedBytes(object value)
        {
            return encrypter.CryptoProcess(GetBytes(value));
        }
        #endregion
    }
}
