using System.Text;

namespace System;
/// <summary>
/// <see cref="DateTime"/>的扩展方法
/// </summary>
/// <remarks>
/// <br>创建时间：2022-12-5</br>
/// </remarks>
public static class DateTimeExtensions
{
    /// <summary>
    /// 将当前值格式化为模块协议的BCD格式化时间.
    /// </summary>
    /// <param name="value"><see cref="DateTime"/>.</param>
    /// <returns>生成的数据short数组.</returns>
    public static short[] ToShortsAsBCD(this DateTime value)
    {
        // Encodes through a fresh stream, so the result always holds exactly three words under the
        // default yyMM-ddHH-mmss format.
        var stream = new ShortMemoryStream();
        stream.WriteDateTimeAsBCD(value);
        return stream.ToArray();
    }
    /// <summary>
    /// 将当前值格式化为模块协议的字符格式化时间.
    /// </summary>
    /// <param name="value"><see cref="DateTime"/>.</param>
    /// <param name="encoding">编码方式.</param>
    /// <param name="format">格式化字符串,格式化字符串的长度<b>必须</b>是偶数,不足的时候会自动填充空格.</param>
    /// <returns>生成的数据short数组.</returns>
    public static short[] ToShortsAsString(this DateTime value, Encoding encoding, string format = "yyyyMMddHHmmss")
    {
        // The word count is format.Length / 2; text shorter than that is padded with spaces by the
        // stream writer.
        var stream = new ShortMemoryStream();
        stream.WriteDateTimeAsString(value, encoding, format);
        return stream.ToArray();
    }
}
