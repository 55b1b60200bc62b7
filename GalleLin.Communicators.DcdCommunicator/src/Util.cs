/*
 * Extension helpers for the communicator: awaitable waits on a WaitHandle with timeout and
 * cancellation, a text dump of set flags, conversion of BigIntegers to and from packed decimal
 * digits, and a way to stop awaiting a task when a token fires.
 */
using System.Collections.Concurrent;
using System.Dynamic;
using System.IO.Ports;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Numerics;
using System.Text;
using GalleLin.Common;

#pragma warning disable CS8632

namespace GalleLin.Communicators.DcdCommunicator;

internal static class Util
{
    /// <summary>
    /// A timeout of -1 waits without limit.
    /// </summary>
    public static Task<bool> WaitOneAsync(this WaitHandle waitHandle)
    {
        return WaitOneAsync(waitHandle, -1, CancellationToken.None);
    }

    public static Task<bool> WaitOneAsync(this WaitHandle waitHandle, int timeout)
    {
        return WaitOneAsync(waitHandle, timeout, CancellationToken.None);
    }

    public static Task<bool> WaitOneAsync(this WaitHandle waitHandle, CancellationToken cancellationToken)
    {
        return WaitOneAsync(waitHandle, -1, cancellationToken);
    }

    /// <summary>
    /// Registers thread-pool waits on both the handle and the token's handle; whichever fires first
    /// completes the task, since later TrySet calls have no effect. A token already cancelled gives
    /// a cancelled task without registering anything.
    /// </summary>
    public static Task<bool> WaitOneAsync(this WaitHandle waitHandle, int timeout, CancellationToken cancellationToken)
    {
        if (waitHandle == null)
        {
            throw new ArgumentNullException(nameof(waitHandle));
        }

        var tcs = new TaskCompletionSource<bool>();
        var internalTask = tcs.Task;
        if (!cancellationToken.IsCancellationRequested)
        {
            // The result is true when the handle was signalled, and false when the wait timed out.
            var rwh = ThreadPool.RegisterWaitForSingleObject(waitHandle, (state, timedOut) => tcs.TrySetResult(!timedOut), null, timeout, true);
            var rwhc = ThreadPool.RegisterWaitForSingleObject(cancellationToken.WaitHandle, (a, b) => tcs.TrySetCanceled(), null, -1, true);

            // Covers a cancellation that arrives after the first check but before the token wait
            // is registered.
            if (cancellationToken.IsCancellationRequested)
            {
                tcs.TrySetCanceled(cancellationToken);
            }

            // Both registrations are removed once the task finishes, including when it is
            // cancelled.
            internalTask.ContinueWith((_) =>
                                      {
                                          rwh.Unregister(null);
                                          rwhc.Unregister(null);
                                      }, CancellationToken.None);
        }
        else
        {
            tcs.TrySetCanceled(cancellationToken);
        }

        return internalTask;
    }

    /// <summary>
    /// Writes the title, then the index of each true entry followed by a space, then a newline;
    /// {false, true, true} gives the title, "1 2 " and a newline.
    /// </summary>
    public static void AppendBoolArray(this StringBuilder builder, string title, bool[] array)
    {
        builder.Append(title);
        for (int i = 0; i < array.Length; ++i)
        {
            if (array[i])
            {
                builder.AppendFormat("{0} ", i);
            }
        }

        builder.AppendLine();
    }
    
    static readonly byte[] reverseBcd = new byte[] {0x0, 0x8, 0x4, 0xc, 0x2, 0xa, 0x6, 0xe, 0x1, 0x9, 0x5, 0xd, 0x3, 0xb, 0x7, 0xf};

    /// <summary>
    /// Packs each decimal digit of src into a 4-bit nibble, most significant first, so 1234 becomes
    /// 0x1234; with isReverse each digit is first replaced through reverseBcd.
    /// </summary>
    public static BigInteger ToBcd(this BigInteger src, bool isReverse)
    {
        BigInteger result = new BigInteger();
        string srcStr = src.ToString();
        for (int i = 0; i < srcStr.Length; ++i)
        {
            byte val = byte.Parse(srcStr[i].ToString());
            if (isReverse)
            {
                val = reverseBcd[val];
            }

            result <<= 4;
            result += val;

        }

        return result;
    }

    /// <summary>
    /// Reads the hexadecimal digits and accumulates them in base 10, so 0x1234 returns 1234; with
    /// isReverse each nibble goes through reverseBcd first.
    /// </summary>
    public static BigInteger FromBcd(this BigInteger src, bool isReverse)
    {
        BigInteger result = new BigInteger();
        string srcStr = src.ToString("X");
        
        for (int i = 0; i < srcStr.Length; ++i)
        {
            byte val = byte.Parse(srcStr[i].ToString(), System.Globalization.NumberStyles.HexNumber);
            if (isReverse)
            {
                val = reverseBcd[val];
            }
            result *= 10;
            result += val;

        }

        return result;
    }

    /// <summary>
    /// The continuation ignores the task's outcome and is cancelled when the token fires, so this
    /// throws on cancellation while the task keeps running. Otherwise, awaiting the task again
    /// returns its result or rethrows its exception.
    /// </summary>
    public static async Task<T> WithCancellation<T>(this Task<T> task, CancellationToken cancellationToken)
    {
#pragma warning disable VSTHRD003
        await task.ContinueWith(_ => { }, cancellationToken, TaskContinuationOptions.ExecuteSynchronously, TaskScheduler.Default);
#pragma warning restore VSTHRD003
        return await task;
    }
}
