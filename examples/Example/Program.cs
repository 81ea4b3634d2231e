/*
 * Converts one timestamp to 16-bit words as BCD and as ASCII text, prints each word in
 * hexadecimal, then reads both back and prints whether each equals the original.
 */
using System.Text;

var time = new DateTime(2025, 7, 25, 5, 44, 48);
var bcd = time.ToShortsAsBCD();
var text = time.ToShortsAsString(Encoding.ASCII);
Console.WriteLine($"BCD:  {string.Join(" ", bcd.Select(word => word.ToString("X4")))}");
Console.WriteLine($"Text: {string.Join(" ", text.Select(word => word.ToString("X4")))}");
var fromBcd = bcd.ToDateTimeByBCD();
var fromText = text.ToDateTimeByString(Encoding.ASCII);
Console.WriteLine($"BCD read back:  {fromBcd:yyyy-MM-dd HH:mm:ss}, equal: {fromBcd == time}");
Console.WriteLine($"Text read back: {fromText:yyyy-MM-dd HH:mm:ss}, equal: {fromText == time}");
