/*
 * Puts a CFB-8 AES layer between the protocol code and a plain channel. ConnectAsync connects the
 * inner channel and then wraps its stream, so GetStream returns null until a connect succeeds.
 * Each connect builds new ciphers with zeroed registers. Close and DiscardInBuffer go straight to
 * the inner channel.
 */
using System.IO;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;

namespace GalleLin.Communicators.DcdCommunicator.Driver
{
    /// <summary>
    /// Wraps a channel whose site uses encryption: every byte each way goes through AES-128 with
    /// the site's 16-byte key, in CFB mode with 8-bit feedback so frames of any length pass as
    /// they are, starting from an all-zero IV on each connection.
    /// </summary>
    internal class AesChannel : IChannelClient
    {
        private readonly IChannelClient channel;
        private readonly byte[] key;
        private Stream stream;

        public AesChannel(IChannelClient channel, byte[] key)
        {
            this.channel = channel;
            this.key = key;
        }

        public void Close()
        {
            channel.Close();
        }

        public async Task ConnectAsync(string host, int port, CancellationToken cancellationToken)
        {
            await channel.ConnectAsync(host, port, cancellationToken);
            // A new wrapper on every connect is what restarts both directions from the zero IV.
            // Keeping the old one would carry the previous connection's register into the new one.
            stream = new CryptoDuplexStream(channel.GetStream(), key);
        }

        public Stream GetStream()
        {
            return stream;
        }

        public void DiscardInBuffer()
        {
            channel.DiscardInBuffer();
        }

        /// <summary>
        /// Encrypts what is written and decrypts what is read, each way with its own cipher state.
        /// </summary>
        private sealed class CryptoDuplexStream : Stream
        {
            private readonly Stream inner;
            private readonly Cfb8 encryptor;
            private readonly Cfb8 decryptor;

            public CryptoDuplexStream(Stream inner, byte[] key)
            {
                this.inner = inner;
                // Each direction keeps its own register, because the feedback depends on the
                // ciphertext of that direction only.
                encryptor = new Cfb8(key, false);
                decryptor = new Cfb8(key, true);
            }

            public override bool CanRead => true;
            public override bool CanSeek => false;
            public override bool CanWrite => true;
            public override long Length => throw new System.NotSupportedException();
            public override long Position { get => throw new System.NotSupportedException(); set => throw new System.NotSupportedException(); }

            public override void Flush() => inner.Flush();

            public override int Read(byte[] buffer, int offset, int count)
            {
                // Only the bytes actually read are decrypted, in place. CFB-8 works byte by byte,
                // so short reads split across calls stay in step with the sender, and a read of 0
                // changes nothing.
                int read = inner.Read(buffer, offset, count);
                decryptor.Transform(buffer, offset, read, buffer, offset);
                return read;
            }

            public override async Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken)
            {
                int read = await inner.ReadAsync(buffer, offset, count, cancellationToken);
                decryptor.Transform(buffer, offset, read, buffer, offset);
                return read;
            }

            public override void Write(byte[] buffer, int offset, int count)
            {
                // The ciphertext goes into a new array, so the caller's buffer is left unchanged.
                var output = new byte[count];
                encryptor.Transform(buffer, offset, count, output, 0);
                inner.Write(output, 0, count);
            }

            public override Task WriteAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken)
            {
                var output = new byte[count];
                encryptor.Transform(buffer, offset, count, output, 0);
                return inner.WriteAsync(output, 0, count, cancellationToken);
            }

            public override long Seek(long offset, SeekOrigin origin) => throw new System.NotSupportedException();
            public override void SetLength(long value) => throw new System.NotSupportedException();
        }

        /// <summary>
        /// AES in CFB mode with 8-bit feedback, one byte at a time (the framework's CFB transform
        /// takes whole blocks only).
        /// </summary>
        private sealed class Cfb8
        {
            private readonly ICryptoTransform ecb;
            private readonly bool decrypt;
            private readonly byte[] register = new byte[16];
            private readonly byte[] block = new byte[16];

            public Cfb8(byte[] key, bool decrypt)
            {
                // ECB with no padding gives bare AES on one 16-byte block. CFB uses the block
                // encryption in both directions, which is why the decryptor also calls
                // CreateEncryptor.
                var aes = Aes.Create();
                aes.Key = key;
                aes.Mode = CipherMode.ECB;
                aes.Padding = PaddingMode.None;
                ecb = aes.CreateEncryptor();
                this.decrypt = decrypt;
            }

            public void Transform(byte[] input, int inputOffset, int count, byte[] output, int outputOffset)
            {
                for (int i = 0; i < count; i++)
                {
                    // The register is encrypted for every byte, but only the first byte of the
                    // result is used as keystream. For the first byte of a connection this is AES
                    // of the all-zero block.
                    ecb.TransformBlock(register, 0, 16, block, 0);
                    byte inByte = input[inputOffset + i];
                    byte outByte = (byte)(inByte ^ block[0]);
                    // The register shifts left one byte and takes the ciphertext byte at the end.
                    // That is the output when encrypting and the input when decrypting, so the
                    // sender's and receiver's registers stay equal. After 16 bytes the register
                    // holds only ciphertext.
                    System.Array.Copy(register, 1, register, 0, 15);
                    register[15] = decrypt ? inByte : outByte;
                    output[outputOffset + i] = outByte;
                }
            }
        }
    }
}
