/*
 * Keeps a file's whole contents as plaintext in memory and stores them on disk encrypted. Each
 * constructor opens the file and, if it is readable, decrypts it into the memory buffer. Read,
 * Write, Seek and the length calls then work on that buffer only. Close re-encrypts the buffer and
 * rewrites the file when it is writable. On disk the ciphertext holds [4-byte length][SHA-256 of
 * the plaintext][plaintext], zero padded to a 32-byte block, followed by the 16-byte random
 * password in clear. Key and IV are hashed from that password, the application bundle id and the
 * salt.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public class CryptedFileStream : Stream
{
    private FileStream fs;
    private MemoryStream ms;
    /// <summary>
    /// One SHA-256 instance is reused for the key, the IV and the content checksum.
    /// </summary>
    private HashAlgorithm hash = SHA256.Create();

    /// <summary>
    /// Mixed into both the key and the IV hashes, so changing it makes every existing file
    /// undecryptable.
    /// </summary>
    private static byte[] salt = Encoding.ASCII.GetBytes("SALT_PLACEHOLDER");

    private const int PASS_LENGTH = 16;
    /// <summary>
    /// Cipher block size in bytes, matching the 32-byte IV, so Rijndael runs with a 256-bit block
    /// and zero padding adds at most 31 bytes.
    /// </summary>
    private const int RIJ_BLOCKSIZE = 32;
    private const int HASH_LENGTH = 32;

    public CryptedFileStream(string path, FileMode mode)
    {
        fs = new FileStream(path, mode);
        ms = new MemoryStream();
        // A write-only stream skips decoding and starts empty, so Close overwrites the file with
        // only what was written.
        if (CanRead)
        {
            Load();
        }
    }

    public CryptedFileStream(string path, FileMode mode, FileAccess access)
    {
        fs = new FileStream(path, mode, access);
        ms = new MemoryStream();
        if (CanRead)
        {
            Load();
        }
    }

    /// <summary>
    /// key is the app bundle id, which the cipher takes from the application environment anyway.
    /// </summary>
    public CryptedFileStream(string path, FileMode mode, byte[] key, FileAccess access, FileShare share) : this(path, mode, access, share)
    {
    }

    public CryptedFileStream(string path, FileMode mode, FileAccess access, FileShare share)
    {
        fs = new FileStream(path, mode, access, share);
        ms = new MemoryStream();
        if (CanRead)
        {
            Load();
        }
    }
	
	 public override bool CanRead
    {
        get { return fs.CanRead; }
    }

    public override bool CanSeek
    {
        get { return fs.CanSeek; }
    }

    public override bool CanWrite
    {
        get { return fs.CanWrite; }
    }

    /// <summary>
    /// Length and Position are those of the plaintext buffer, not of the encrypted file.
    /// </summary>
    public override long Length
    {
        get { return ms.Length; }
    }

    public override long Position
    {
        get { return ms.Position; }
        set { ms.Position = value; }
    }
	
	/// <summary>
	/// Only the memory buffer is flushed; nothing reaches disk until Close.
	/// </summary>
	public override void Flush()
    {
        ms.Flush();
    }

    public override int Read(byte[] buffer, int offset, int count)
    {
        return ms.Read(buffer, offset, count);
    }

    public override void Write(byte[] buffer, int offset, int count)
    {
        ms.Write(buffer, offset, count);
    }

    public override long Seek(long offset, SeekOrigin origin)
    {
        return ms.Seek(offset, origin);
    }

    public override void SetLength(long length)
    {
        ms.SetLength(length);
    }

    /// <summary>
    /// Data goes to disk only here, so changes made through a stream that is never closed are not
    /// stored.
    /// </summary>
    public override void Close()
    {
        if (fs.CanWrite)
        {
            Save();
        }
        fs.Close();
    }

    public byte[] ToArray()
    {
        return ms.ToArray();
    }
	
	/// <summary>
	/// Copies the whole file into a buffer and decrypts it into ms. A new empty file is shorter
	/// than the 80-byte minimum, so Decrypt throws and only a warning is logged; exceptions never
	/// leave the constructor.
	/// </summary>
	private void Load()
    {
        try
        {
            var cs = new MemoryStream();
            cs.SetLength(fs.Length);
            fs.Read(cs.GetBuffer(), 0, (int)fs.Length);
            cs.Position = 0;

            Decrypt(cs, ms);
        }
        catch (Exception ex)
        {
            Torravan.DebugUtils.LogWarning(ex.ToString());
        }
    }

    /// <summary>
    /// Encrypts the full buffer, then truncates the file and writes from the start, so no tail from
    /// a longer earlier version remains.
    /// </summary>
    private void Save()
    {
        try
        {
            var cs = new MemoryStream();
            Crypt(cs, ms);
            fs.SetLength(0);
            fs.Position = 0;
            fs.Write(cs.GetBuffer(), 0, (int)cs.Length);
        }
        catch (Exception ex)
        {
            Torravan.DebugUtils.LogWarning(ex.ToString());
        }
    }

    /// <summary>
    /// A fresh random password on every save, so saving the same data twice produces different
    /// files.
    /// </summary>
    private byte[] CreatePassword()
    {
        var password = new byte[PASS_LENGTH];

        new RNGCryptoServiceProvider().GetBytes(password);

        return password;
    }

    /// <summary>
    /// Key is SHA-256(password + bundleId + salt), 32 bytes, giving a 256-bit key. IV is
    /// SHA-256(key + password + bundleId + salt), also 32 bytes, which sets the 256-bit block size.
    /// Both directions derive the same values from the stored password, so a file decrypts only
    /// where the bundle id and salt match those used to write it.
    /// </summary>
    private ICryptoTransform CreateRijndael(byte[] password, bool isEncrypt)
    {
        byte[] bundleId = System.Text.Encoding.UTF8.GetBytes(NimbleBridge_ApplicationEnvironment.GetComponent().GetApplicationBundleId());

        var ms = new MemoryStream();

        ms.Write(password, 0, password.Length);
        ms.Write(bundleId, 0, bundleId.Length);
        ms.Write(salt, 0, salt.Length);
        var key = hash.ComputeHash(ms.ToArray());

        ms.SetLength(0);
        ms.Write(key, 0, key.Length);
        ms.Write(password, 0, password.Length);
        ms.Write(bundleId, 0, bundleId.Length);
        ms.Write(salt, 0, salt.Length);
        var iv = hash.ComputeHash(ms.ToArray());

        var rijn = new RijndaelManaged();
        // Zero padding records no length, which is why Crypt writes the plaintext length first.
        rijn.Padding = PaddingMode.Zeros;
        rijn.Mode = CipherMode.CBC;
        rijn.KeySize = key.Length * 8;
        rijn.BlockSize = iv.Length * 8;

        if (isEncrypt)
        {
            return rijn.CreateEncryptor(key, iv);
        }
        else
        {
            return rijn.CreateDecryptor(key, iv);
        }
    }

    private void Crypt(MemoryStream crypted, MemoryStream plain)
    {
        var password = CreatePassword();
        var crypt = CreateRijndael(password, true);
        var cs = new CryptoStream(crypted, crypt, CryptoStreamMode.Write);

        byte[] work;
        byte[] hashbuf;

        // The length prefix lets Decrypt drop the zero padding.
        work = BitConverter.GetBytes((int)plain.Length);
        cs.Write(work, 0, work.Length);

        work = plain.ToArray();
        hashbuf = hash.ComputeHash(work);
        cs.Write(hashbuf, 0, hashbuf.Length);
        cs.Write(work, 0, work.Length);
        cs.FlushFinalBlock();

        // Written straight to crypted after FlushFinalBlock, so the password sits unencrypted
        // after the last cipher block, where Decrypt reads it; Position is then reset so Save can
        // copy from the start.
        crypted.Write(password, 0, password.Length);
        crypted.Position = 0;
    }

    /// <summary>
    /// Reverses Crypt. It strips the trailing password, rebuilds the decryptor from it, reads the
    /// length, the checksum and then the plaintext. It throws IOException on a short file, an
    /// impossible length or a checksum mismatch.
    /// </summary>
    private void Decrypt(MemoryStream crypted, MemoryStream plain)
    {
        plain.SetLength(0);

        // 80 bytes = password 16 + one cipher block 32 + checksum 32.
        if (crypted.Length < PASS_LENGTH + RIJ_BLOCKSIZE + HASH_LENGTH)
        {
            throw new IOException();
        }

        var password = new byte[PASS_LENGTH];
        crypted.Seek(-password.Length, SeekOrigin.End);
        crypted.Read(password, 0, password.Length);
        // Cutting the password off leaves only ciphertext for the CryptoStream to read.
        crypted.SetLength(crypted.Length - password.Length);
        crypted.Position = 0;

        var decrypt = CreateRijndael(password, false);
        var cs = new CryptoStream(crypted, decrypt, CryptoStreamMode.Read);

        byte[] work;

        work = new byte[4];
        cs.Read(work, 0, work.Length);

        int datasize = BitConverter.ToInt32(work, 0);
        // Valid lengths follow from the padding. Ciphertext length minus 4 and 32 gives the
        // largest, and up to 31 padding bytes gives the smallest. Example: 100 plaintext bytes
        // make 136, padded to 160; max = 124, min = 93, and 100 passes.
        int datasize_max = (int)crypted.Length - work.Length - HASH_LENGTH;
        int datasize_min = datasize_max - RIJ_BLOCKSIZE + 1;

        if (datasize > datasize_max || datasize < datasize_min)
        {
            throw new IOException();
        }

        var hashbuf = new byte[HASH_LENGTH];
        cs.Read(hashbuf, 0, hashbuf.Length);

        plain.SetLength(datasize);
        cs.Read(plain.GetBuffer(), 0, (int)plain.Length);

        // The checksum covers exactly datasize bytes, so padding is excluded.
        var hashbuf2 = hash.ComputeHash(plain.ToArray());

        bool match = true;
        if (hashbuf.Length != hashbuf2.Length)
        {
            match = false;
        }
        else
        {
            for (int i = 0, max = hashbuf.Length; i < max; i++)
            {
                if (hashbuf[i] != hashbuf2[i])
                {
                    match = false;
                    break;
                }
            }
        }

        if (!match)
        {
            throw new IOException();
        }

        plain.Position = 0;
    }
}
