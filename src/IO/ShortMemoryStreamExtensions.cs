/*
 * Converts DateTime and short values to and from the 16-bit words of a ShortMemoryStream in two
 * layouts: BCD, where each word holds four decimal digits, and text, where each word holds two
 * encoded bytes, high byte first. The date-time methods are built on the primitive pairs
 * WriteBCD/ReadBCD and WriteString/ReadString. A BCD time is three words, one per four-character
 * format group; a text time is format.Length / 2 words padded with spaces. Reads consume words
 * from the stream's current position, so they must use the same order and formats as the writes.
 * The nullable overloads write zero words of the same length, which keeps later fields in place.
 */
using System.Globalization;
using System.Text;

namespace System.IO;
/// <summary>
/// <see cref="ShortMemoryStream"/>的扩展方法类
/// </summary>
/// <remarks>
/// <br>创建时间：2022年11月26日</br>
/// </remarks>
public static class ShortMemoryStreamExtensions
{
    #region 基础类型拓展 BCD

    /// <summary>
    /// 将指定的值格式化为BCD格式化数据并写入到数据流.
    /// </summary>
    /// <param name="stream">数据流.</param>
    /// <param name="value">赋值.</param>
    /// <exception cref="ArgumentOutOfRangeException">value大于9999.</exception>
    /// <remarks>
    /// 在上位机发送给下位机的时候调用.
    /// </remarks>
    public static void WriteBCD(this ShortMemoryStream stream, short value)
    {
        // Four decimal digits fill one 16-bit word with one digit per nibble, so the value is
        // limited to 0..9999.
        Check.Range(nameof(value), value, 0, 9999);
        // The decimal digits are read back as hex, e.g. 1234 becomes 0x1234 (4660); from 8000
        // upward, e.g. 9999 gives 0x9999, the sign bit is set and the short is negative.
        var str = value.ToString();
        var bcd = short.Parse(str, NumberStyles.HexNumber);

        stream.Write(bcd);

    }
    /// <summary>
    /// 从数据流中读取一个BCD格式化数据.
    /// </summary>
    /// <param name="stream">数据流.</param>
    /// <returns>值.</returns>
    /// <remarks>
    /// 在上位机收到下位机的数据的时候调用.
    /// </remarks>
    public static short ReadBCD(this ShortMemoryStream stream)
    {
        // If no word is left, the method throws instead of returning a value.
        if (stream.TryRead(out var value))
        {
            // This reverses WriteBCD: 0x1234 is printed as "1234" and parsed as decimal 1234. A
            // nibble of A–F makes the text non-decimal, and short.Parse then fails.
            var hstr = value.ToString("X");
            return short.Parse(hstr);
        }
        else
            throw new Exception("已经到底数据流末端.");
    }
    #endregion

    #region 字符串类型拓展
    /// <summary>
    /// 将字符串编码后写入到数据流,每个字存放两个字节,前一个字节在高位.
    /// </summary>
    /// <param name="stream">数据流.</param>
    /// <param name="value">字符串.</param>
    /// <param name="count">写入的字的个数,字符串不足时在末尾填充padding,超出时截断.</param>
    /// <param name="encoding">编码方式.</param>
    /// <param name="padding">填充字符.</param>
    /// <remarks>
    /// 在上位机发送给下位机的时候调用.
    /// </remarks>
    public static void WriteString(this ShortMemoryStream stream, string value, int count, Encoding encoding, char padding)
    {
        // The buffer is zero-filled and sized exactly count words. Padding fills short strings,
        // and copying at most bytes.Length bytes cuts off any excess, including extra bytes from
        // multi-byte encodings.
        var bytes = new byte[count * 2];
        var encoded = encoding.GetBytes(value.PadRight(count * 2, padding));
        Array.Copy(encoded, bytes, Math.Min(encoded.Length, bytes.Length));
        for (var i = 0; i < count; i++)
        {
            // With count 2, ASCII "AB" is padded to "AB  " and written as 0x4142, 0x2020.
            stream.Write((short)(bytes[2 * i] << 8 | bytes[2 * i + 1]));
        }
    }
    /// <summary>
    /// 从数据流中读取指定个数的字,每个字拆成两个字节,前一个字节在高位,并解码为字符串.
    /// </summary>
    /// <param name="stream">数据流.</param>
    /// <param name="count">读取的字的个数.</param>
    /// <param name="encoding">编码方式.</param>
    /// <param name="trim">是否去掉末尾的padding.</param>
    /// <param name="padding">填充字符.</param>
    /// <returns>字符串.</returns>
    /// <exception cref="Exception">数据流结尾.</exception>
    /// <remarks>
    /// 在上位机收到下位机的数据的时候调用.
    /// </remarks>
    public static string ReadString(this ShortMemoryStream stream, int count, Encoding encoding, bool trim, char padding)
    {
        // Each word is split back into its high and low bytes; the byte casts keep only the low 8
        // bits of each shifted value.
        var bytes = new byte[count * 2];
        for (var i = 0; i < count; i++)
        {
            if (!stream.TryRead(out var value)) throw new Exception("已经到底数据流末端.");
            bytes[2 * i] = (byte)(value >> 8);
            bytes[2 * i + 1] = (byte)value;
        }
        var str = encoding.GetString(bytes);
        // Only trailing padding characters are removed; zero words decode to '\0' and stay in the
        // string.
        return trim ? str.TrimEnd(padding) : str;
    }
    #endregion

    #region 时间类型拓展
    /// <summary>
    /// 将指定的值格式化为BCD格式化数据并写入到数据流.
    /// </summary>
    /// <param name="stream">数据流.</param>
    /// <param name="dateTime">日期和时间值.</param>
    /// <param name="format">格式化字符串,由三段以<c>-</c>分隔的四字符格式组成,默认类似05-7-25 05:44:48时<c>~</c>yyMM-ddHH-mmss.
    /// </param>
    /// <exception cref="ArgumentException">format字符串不符合规范.</exception>
    /// <remarks>
    /// 在上位机发送给下位机的时候调用.
    /// </remarks>
    public static void WriteDateTimeAsBCD(this ShortMemoryStream stream, DateTime dateTime, string format = "yyMM-ddHH-mmss")
    {
        Check.NotNull(format);
        // A length of exactly 14 plus three '-'-separated parts matches the layout of the default
        // "yyMM-ddHH-mmss", three four-character groups.
        Check.Range(nameof(format), format.Length, 14, 14);
        var items = format.Split('-');
        if (items.IsNullOrEmpty()) throw new ArgumentException("格式化字符串不符合规范", nameof(format));
        if (items.Length != 3) throw new ArgumentException("格式化字符串不符合规范", nameof(format));
        // Each recognised two-letter code maps to one date part; any other code yields 0. Hours
        // are recognised only as "HH" here.
        int fetchValueBySubFormat(string subFormat)
        {
            switch (subFormat)
            {
                case "yy":
                    return dateTime.Year % 100;
                case "MM":
                    return dateTime.Month;
                case "dd":
                    return dateTime.Day;
                case "HH":
                    return dateTime.Hour;
                case "mm":
                    return dateTime.Minute;
                case "ss":
                    return dateTime.Second;
                default:
                    return 0;
            }
        }
        items.ForEach(item =>
        {
            // Each group becomes one word. For 2025-07-25 05:44:48 the groups yyMM, ddHH and mmss
            // give 2507, 2505 and 4448, written as 0x2507, 0x2505 and 0x4448.
            stream.WriteBCD((short)(fetchValueBySubFormat(item.Substring(0, 2)) * 100 + fetchValueBySubFormat(item.Substring(2, 2))));
        });
    }
    /// <summary>
    /// 将指定的值格式化为BCD格式化数据并写入到数据流.
    /// </summary>
    /// <param name="stream">数据流.</param>
    /// <param name="dateTime">日期和时间值,为<c>null</c>时写入3个0.</param>
    /// <param name="format">格式化字符串,由三段以<c>-</c>分隔的四字符格式组成,默认类似05-7-25 05:44:48时<c>~</c>yyMM-ddHH-mmss.
    /// </param>
    /// <exception cref="ArgumentException">format字符串不符合规范.</exception>
    /// <remarks>
    /// 在上位机发送给下位机的时候调用.
    /// </remarks>
    public static void WriteDateTimeAsBCD(this ShortMemoryStream stream, DateTime? dateTime, string format = "yyMM-ddHH-mmss")
    {
        if (dateTime.HasValue)
        {
            stream.WriteDateTimeAsBCD(dateTime.Value, format);
        }
        else
        {
            // A null time still takes three words, all zero, the same size as a real BCD time.
            stream.Write(new short[3], 0, 3);
        }
    }
    /// <summary>
    /// 将指定的值格式化为字符串格式化数据并写入到数据流.
    /// </summary>
    /// <param name="stream">数据流.</param>
    /// <param name="dateTime">日期和时间值.</param>
    /// <param name="encoding">编码方式.</param>
    /// <param name="format">格式化字符串,格式化字符串的长度<b>必须</b>是偶数,不足的时候会自动填充空格.</param>
    /// <remarks>
    /// 在上位机发送给下位机的时候调用.
    /// </remarks>
    public static void WriteDateTimeAsString(this ShortMemoryStream stream, DateTime dateTime, Encoding encoding, string format = "yyyyMMddHHmmss")
    {
        Check.NotNull(format);
        Check.NotNull(encoding);
        // Each word carries two characters, so an odd-length format could not fill whole words.
        if (format.Length % 2 != 0)
        {
            throw new Exception("format长度必须为偶数");
        }
        // The formatted text can differ in length from the format string; shorter text is padded
        // with spaces and longer text is truncated to format.Length / 2 words.
        var value = dateTime.ToString(format, CultureInfo.InvariantCulture);
        stream.WriteString(value, format.Length / 2, encoding, ' ');
    }
    /// <summary>
    /// 将指定的值格式化为字符串格式化数据并写入到数据流.
    /// </summary>
    /// <param name="stream">数据流.</param>
    /// <param name="dateTime">日期和时间值,为<c>null</c>时写入format.Length / 2个0.</param>
    /// <param name="encoding">编码方式.</param>
    /// <param name="format">格式化字符串,格式化字符串的长度<b>必须</b>是偶数,不足的时候会自动填充空格.</param>
    /// <remarks>
    /// 在上位机发送给下位机的时候调用.
    /// </remarks>
    public static void WriteDateTimeAsString(this ShortMemoryStream stream, DateTime? dateTime, Encoding encoding, string format = "yyyyMMddHHmmss")
    {
        if (dateTime.HasValue)
        {
            stream.WriteDateTimeAsString(dateTime.Value, encoding, format);
        }
        else
        {
            // A null time occupies the same format.Length / 2 words as a real one, all zero, which
            // the text reader maps back to null.
            stream.Write(new short[format.Length / 2], 0, format.Length / 2);
        }

    }

    /// <summary>
    /// 从数据流中读取一个时间值,这个值被BCD格式化化序列化.
    /// </summary>
    /// <param name="stream">流.</param>
    /// <param name="format">格式化字符串,由三段以<c>-</c>分隔的四字符格式组成,默认类似05-7-25 05:44:48时<c>~</c>yyMM-ddhh-mmss.
    /// </param>
    /// <param name="headOfYear">年份百位,是19还是20.</param>
    /// <returns>一个时间,年月日任一为0时返回<c>null</c>.</returns>
    /// <exception cref="Exception">数据流结尾.</exception>
    /// <exception cref="ArgumentException">格式字符串格式不符合规范.</exception>
    /// <remarks>
    /// 在上位机收到下位机的数据的时候调用.
    /// </remarks>
    public static DateTime? ReadDateTimeByBCD(this ShortMemoryStream stream, string format = "yyMM-ddhh-mmss", int headOfYear = 20)
    {
        // Three words are required up front so that a short stream fails before any word is
        // consumed.
        if (stream.Length - stream.Position < 3)
        {
            throw new Exception("当前数据流剩余长度不足以读取一个BCD序列化的时间值.");
        }
        Check.NotNull(format);
        Check.Range(nameof(format), format.Length, 14, 14);
        var items = format.Split('-');
        if (items.IsNullOrEmpty()) throw new ArgumentException("格式化字符串不符合规范", nameof(format));
        if (items.Length != 3) throw new ArgumentException("格式化字符串不符合规范", nameof(format));
        // Parts not named in the format stay 0. A missing year, month or day therefore makes the
        // result null.
        var year = 0;
        var month = 0;
        var day = 0;
        var hour = 0;
        var minute = 0;
        var second = 0;
        void fetchValueBySubFormat(string subFormat, int value)
        {
            switch (subFormat)
            {
                case "yy":
                    // headOfYear supplies the century: with 20 and a BCD value of 25, the year is
                    // 2025.
                    year = headOfYear * 100 + value;
                    break;
                case "MM":
                    month = value;
                    break;
                case "dd":
                    day = value;
                    break;
                case "HH":
                // Both "HH" and "hh" set the hour. The default format here uses "hh".
                case "hh":
                    hour = value;
                    break;
                case "mm":
                    minute = value;
                    break;
                case "ss":
                    second = value;
                    break;
            }
        }
        items.ForEach(item =>
        {
            var fromBcd = stream.ReadBCD();
            // A decoded 2507 splits into 25 for the first code and 7 for the second.
            var h = fromBcd / 100;
            var l = fromBcd % 100;
            fetchValueBySubFormat(item.Substring(0, 2), h);
            fetchValueBySubFormat(item.Substring(2, 2), l);
        });
        // Three zero words from the BCD null writer decode to year headOfYear*100 with month 0, so
        // they return null. Non-zero but invalid values, such as month 13, reach the DateTime
        // constructor, which throws.
        if (year != 0 && month != 0 && day != 0)
            return new DateTime(year, month, day, hour, minute, second);
        else return default;
    }
    /// <summary>
    /// 从数据流中读取一个时间值,这个值被字符化格式化序列化.
    /// </summary>
    /// <param name="stream">数据流.</param>
    /// <param name="encoding">编码方式.</param>
    /// <param name="format">格式化字符串,格式化字符串的长度<b>必须</b>是偶数,不足的时候会自动填充空格.</param>
    /// <returns>一个时间,解析失败时返回<c>null</c>.</returns>
    /// <exception cref="Exception">数据流结尾.</exception>
    /// <remarks>
    /// 在上位机收到下位机的数据的时候调用.
    /// </remarks>
    public static DateTime? ReadDateTimeByString(this ShortMemoryStream stream, Encoding encoding, string format = "yyyyMMddHHmmss")
    {
        Check.NotNull(format);
        Check.NotNull(encoding);
        if (format.Length % 2 != 0)
        {
            throw new Exception("format长度必须为偶数");
        }
        // The stored text is read and its trailing spaces are trimmed, so that format-length
        // padding does not break the exact parse.
        var value = stream.ReadString(format.Length / 2, encoding, true, ' ');
        // TryParseExact needs the trimmed text to match the format exactly with the invariant
        // culture. Any mismatch returns null rather than throwing.
        if (DateTime.TryParseExact(value, format, CultureInfo.InvariantCulture, DateTimeStyles.None, out var result))
        {
            return result;
        }
        else return default;
    }
    #endregion
}
