/*
 * Tests the extension methods that turn a DateTime into 16-bit words and back, either as BCD with
 * two two-digit fields per word or as encoded text with two characters per word. Writes append
 * without moving Position, so a stream can be read back on the same instance or rebuilt from
 * ToArray. xUnit's Assert.Throws matches the exact type, so Throws<Exception> expects a plain
 * Exception.
 */
using System.Globalization;
using System.Text;
using Xunit;

namespace ShortMemoryStreamTests;

public class DateTimeWordsTests
{
    private static readonly DateTime Time = new(2025, 7, 25, 5, 44, 48);
    private static readonly short[] TimeAsText = { 0x3230, 0x3235, 0x3037, 0x3235, 0x3035, 0x3434, 0x3438 };

    [Fact]
    public void ToShortsAsBCD_packs_two_fields_into_each_word()
    {
        // The default layout is yyMM-ddHH-mmss: 0x2507 holds year 25 and month 07, 0x2505 holds
        // day 25 and hour 05, and 0x4448 holds minutes 44 and seconds 48.
        Assert.Equal(new short[] { 0x2507, 0x2505, 0x4448 }, Time.ToShortsAsBCD());
    }

    [Fact]
    public void ToShortsAsString_puts_two_characters_into_each_word_the_first_one_high()
    {
        Assert.Equal(TimeAsText, Time.ToShortsAsString(Encoding.ASCII));
        Assert.Equal(new short[] { 0x3235, 0x3037, 0x3235 }, Time.ToShortsAsString(Encoding.ASCII, "yyMMdd"));
    }

    [Fact]
    public void ToDateTimeByBCD_follows_the_format_and_century_and_reads_zero_words_as_null()
    {
        // Fields land where the format puts them: 0x3112 gives day 31 and month 12, 0x2398 gives
        // hour 23 and year 98, and 0x0059 gives seconds 00 and minutes 59. Century 19 makes the
        // year 1998.
        Assert.Equal(new DateTime(1998, 12, 31, 23, 59, 0), new short[] { 0x3112, 0x2398, 0x0059 }.ToDateTimeByBCD("ddMM-HHyy-ssmm", 19));
        Assert.Null(new short[3].ToDateTimeByBCD("yyMM-ddHH-mmss"));
    }

    [Fact]
    public void ToDateTimeByBCD_by_default_reads_what_ToShortsAsBCD_writes()
    {
        Assert.Equal(Time, Time.ToShortsAsBCD().ToDateTimeByBCD());
    }

    [Fact]
    public void ToDateTimeByString_defaults_to_ASCII_and_gives_null_for_text_off_the_format()
    {
        Assert.Equal(Time, TimeAsText.ToDateTimeByString());
        Assert.Equal(new DateTime(2025, 7, 25), new short[] { 0x3235, 0x3037, 0x3235 }.ToDateTimeByString(Encoding.ASCII, "yyMMdd"));
        // Only the middle word differs from the previous input, and that text does not parse as
        // yyMMdd, so the result is null rather than an exception.
        Assert.Null(new short[] { 0x3235, 0x3133, 0x3235 }.ToDateTimeByString(Encoding.ASCII, "yyMMdd"));
        Assert.Null(new short[7].ToDateTimeByString());
    }

    [Fact]
    public void BCD_numbers_round_trip_within_0_to_9999()
    {
        var stream = new ShortMemoryStream();
        stream.WriteBCD(0);
        stream.WriteBCD(9999);
        // 0x9999 is above short.MaxValue, so the expected word needs an unchecked cast.
        Assert.Equal(new short[] { 0, unchecked((short)0x9999) }, stream.ToArray());
        Assert.Equal(0, stream.ReadBCD());
        Assert.Equal(9999, stream.ReadBCD());
        Assert.Throws<Exception>(() => stream.ReadBCD());
        Assert.Throws<ArgumentOutOfRangeException>(() => stream.WriteBCD(-1));
        Assert.Throws<ArgumentOutOfRangeException>(() => stream.WriteBCD(10000));
    }

    [Fact]
    public void BCD_times_and_nulls_take_three_words_in_any_three_part_format()
    {
        var stream = new ShortMemoryStream();
        stream.WriteDateTimeAsBCD(Time, "ssmm-HHdd-MMyy");
        stream.WriteDateTimeAsBCD((DateTime?)null);
        // The reversed format stores seconds and minutes first, and the null time becomes three
        // zero words.
        Assert.Equal(new short[] { 0x4844, 0x0525, 0x0725, 0, 0, 0 }, stream.ToArray());
        // Only the two-digit year is stored, so century 19 reads 25 back as 1925.
        Assert.Equal(new DateTime(1925, 7, 25, 5, 44, 48), stream.ReadDateTimeByBCD("ssmm-HHdd-MMyy", 19));
        Assert.Null(stream.ReadDateTimeByBCD());
    }

    [Fact]
    public void BCD_times_reject_bad_formats_and_short_streams()
    {
        var stream = new ShortMemoryStream(new short[3]);
        // Two parts instead of three give ArgumentOutOfRangeException, while the four-part format
        // below gives a plain ArgumentException.
        Assert.Throws<ArgumentOutOfRangeException>(() => stream.WriteDateTimeAsBCD(Time, "yyMM-ddHH"));
        Assert.Throws<ArgumentException>(() => stream.WriteDateTimeAsBCD(Time, "yyMM-dd-HH-mss"));
        Assert.Throws<ArgumentException>(() => stream.ReadDateTimeByBCD("yyMM-dd-HH-mss"));
        Assert.Throws<ArgumentNullException>(() => stream.ReadDateTimeByBCD(null!));
        Assert.Throws<Exception>(() => new ShortMemoryStream(new short[2]).ReadDateTimeByBCD());
    }

    [Fact]
    public void Text_times_pad_a_short_text_and_trim_it_on_read()
    {
        var stream = new ShortMemoryStream();
        stream.WriteDateTimeAsString(new DateTime(2025, 5, 5), Encoding.ASCII, "dd MMMM yyyy");
        Assert.Equal(6, stream.Length);
        // "dd MMMM yyyy" yields eleven characters, padded to twelve to fill six words, so the last
        // word carries the final character in its high byte and a pad byte in its low byte.
        Assert.Equal(0x3520, stream.ToArray()[5]);
        Assert.Equal(new DateTime(2025, 5, 5), stream.ReadDateTimeByString(Encoding.ASCII, "dd MMMM yyyy"));
        // The previous read consumed all six words, so nothing is left for the default format.
        Assert.Throws<Exception>(() => stream.ReadDateTimeByString(Encoding.ASCII));
    }

    [Fact]
    public void Text_times_reject_odd_formats_and_null_encodings()
    {
        var stream = new ShortMemoryStream();
        // A five-character format cannot fill whole words.
        Assert.Throws<Exception>(() => stream.WriteDateTimeAsString(Time, Encoding.ASCII, "yyMMd"));
        Assert.Throws<Exception>(() => stream.ReadDateTimeByString(Encoding.ASCII, "yyMMd"));
        Assert.Equal("encoding", Assert.Throws<ArgumentNullException>(() => stream.WriteDateTimeAsString(Time, null!)).ParamName);
        Assert.Equal("encoding", Assert.Throws<ArgumentNullException>(() => stream.ReadDateTimeByString(null!)).ParamName);
    }

    [Fact]
    public void Text_times_are_written_in_the_invariant_culture_whatever_the_current_one()
    {
        var culture = CultureInfo.CurrentCulture;
        try
        {
            // th-TH defaults to the Thai Buddhist calendar, so a match shows the text ignores the
            // current culture.
            CultureInfo.CurrentCulture = new CultureInfo("th-TH");
            Assert.Equal(Time, Time.ToShortsAsString(Encoding.ASCII).ToDateTimeByString());
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void A_null_text_time_takes_as_many_words_as_its_format()
    {
        var stream = new ShortMemoryStream();
        stream.WriteDateTimeAsString((DateTime?)null, Encoding.ASCII, "yyMMdd");
        stream.WriteBCD(725);
        var read = new ShortMemoryStream(stream.ToArray());
        // The null time must still consume three words so that the following BCD number stays
        // aligned.
        Assert.Null(read.ReadDateTimeByString(Encoding.ASCII, "yyMMdd"));
        Assert.Equal(725, read.ReadBCD());
    }

    [Fact]
    public void One_stream_holds_several_fields_read_back_in_order()
    {
        var stream = new ShortMemoryStream();
        stream.WriteBCD(725);
        stream.WriteDateTimeAsBCD(Time);
        stream.WriteDateTimeAsString(Time, Encoding.ASCII);
        stream.WriteDateTimeAsBCD((DateTime?)null);
        var read = new ShortMemoryStream(stream.ToArray());
        Assert.Equal(725, read.ReadBCD());
        Assert.Equal(Time, read.ReadDateTimeByBCD());
        Assert.Equal(Time, read.ReadDateTimeByString(Encoding.ASCII));
        Assert.Null(read.ReadDateTimeByBCD());
        // Every written word has been read, with none left over.
        Assert.Equal(read.Length, read.Position);
    }
}
