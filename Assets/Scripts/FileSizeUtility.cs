using System;

/// <summary>
/// Helpful utilities for parsing file size information.
/// </summary>
public static class FileSizeUtility
{
    /// <summary>
    /// Gets the bytes readable value.
    /// </summary>
    /// <returns>The bytes readable.</returns>
    /// <param name="i">The number of bytes.</param>
    public static string GetBytesReadable(long i)
    {
        // Get absolute value
        long absolute_i = (i < 0 ? -i : i);
        // Determine the suffix and readable value
        string suffix;
        double readable;
        // The thresholds are powers of 1024: KB 0x400 = 1024, MB 0x100000 = 1,048,576, then GB,
        // TB, PB and EB. The sign of i is kept in the output.
        if (absolute_i >= 0x1000000000000000) // Exabyte
        {
            suffix = "EB";
            // The value is shifted ten bits short of its unit, and the divide by 1024 below
            // supplies the fraction. For example, 1,572,864 >> 10 = 1536, and 1536 / 1024 prints
            // as "1.5 MB".
            readable = (i >> 50);
        }
        else if (absolute_i >= 0x4000000000000) // Petabyte
        {
            suffix = "PB";
            readable = (i >> 40);
        }
        else if (absolute_i >= 0x10000000000) // Terabyte
        {
            suffix = "TB";
            readable = (i >> 30);
        }
        else if (absolute_i >= 0x40000000) // Gigabyte
        {
            suffix = "GB";
            readable = (i >> 20);
        }
        else if (absolute_i >= 0x100000) // Megabyte
        {
            suffix = "MB";
            readable = (i >> 10);
        }
        else if (absolute_i >= 0x400) // Kilobyte
        {
            suffix = "KB";
            readable = i;
        }
        else
        {
            // Values under 1024 print as whole bytes, for example 500 gives "500 B". "0.###" drops
            // trailing zeros, so 1024 gives "1 KB".
            return i.ToString("0 B"); // Byte
        }
        // Divide by 1024 to get fractional value
        readable = (readable / 1024);
        // Return formatted number with suffix
        return readable.ToString("0.### ") + suffix;
    }
}
