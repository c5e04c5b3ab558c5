/*
 * These tests cover helpers that need no web request. Both JReplace functions must give the same
 * text for each case. Every OperateMode10 value must survive the trip to its code and back.
 * JsonHelper must read back what it wrote as an object, a list or an anonymous type. LogWrite must
 * write, append and read files in the Logs folder under the base directory, and must refuse a name
 * that climbs out of it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Xunit;

namespace EvveNix.Tests
{
    public class PlainJobTests
    {
        public class Person
        {
            public string Name { get; set; }
            public int Age { get; set; }
        }

        [Theory]
        [InlineData("abcd", "bc", "XY", "aXYd")]
        [InlineData("hello world", "o", "0", "hell0 w0rld")]
        [InlineData("abcabc", "abc", "x", "xx")]
        [InlineData("张三李四张三", "张三", "王五", "王五李四王五")]
        [InlineData("abcd", "xy", "z", "abcd")]
        // The partial match "aa" at 0 fails on "a"; the real match starts at 1.
        [InlineData("aaab", "aab", "x", "ax")]
        public void ReplaceAndEReplaceAgree(string source, string find, string replace, string expected)
        {
            // Both functions are held to one expected text, so a case that passes for one and
            // fails for the other still fails the test.
            Assert.Equal(expected, JReplace.Replace(source, find, replace));
            Assert.Equal(expected, JReplace.EReplace(source, find, replace));
        }

        [Fact]
        public void OperateModeCodesRoundTrip()
        {
            foreach (OperateMode10 mode in Enum.GetValues(typeof(OperateMode10)))
            {
                // none is skipped in the round trip; the last assertion checks it from the other
                // side, as the answer for a string that is not a code.
                if (mode != OperateMode10.none)
                {
                    Assert.Equal(mode, OperateMode.GetOperateModeForCzfs(OperateMode.GetCzdmFormOperateMode(mode)));
                }
            }
            Assert.Equal(OperateMode10.none, OperateMode.GetOperateModeForCzfs("Add"));
        }

        [Fact]
        public void JsonHelperReadsBackObjectListAndAnonymousType()
        {
            string json = JsonHelper.SerializeObject(new Person { Name = "张三", Age = 30 });

            Assert.Equal("张三", JsonHelper.DeserializeJsonToObject<Person>(json).Name);
            Assert.Equal(30, JsonHelper.DeserializeJsonToList<Person>("[" + json + "]")[0].Age);
            // The anonymous template only fixes the property names and types to read into; its
            // values are not used for the result.
            Assert.Equal(30, JsonHelper.DeserializeAnonymousType(json, new { Name = "", Age = 0 }).Age);
        }

        [Fact]
        public void LogFilesAreWrittenUnderLogsOnly()
        {
            string logs = AppDomain.CurrentDomain.BaseDirectory + "/Logs/";
            string name = "log" + Guid.NewGuid().ToString("N");

            // A bare name is expected to end up as Logs/<name>.log under the base directory; a
            // fresh GUID name keeps runs from reading each other's files.
            LogWrite.LogCreate("日志内容", name);
            Assert.Contains("日志内容", LogWrite.LogRead(logs + name + ".log"));
            // The file must hold at least the first byte of the text's GB2312 encoding, a light
            // check that it is written as GB2312 rather than UTF-8.
            Assert.Contains(Encoding.GetEncoding("GB2312").GetBytes("日志内容")[0], File.ReadAllBytes(logs + name + ".log"));

            // Two writes to the same name must both remain, so the second call appends instead of
            // replacing.
            LogWrite.LogStreamWrite(name, "t1", "m1");
            LogWrite.LogStreamWrite(name, "t2", "m2");
            string text = File.ReadAllText(logs + name + ".log");
            Assert.Contains("m1", text);
            Assert.Contains("m2", text);

            // A name reaching one folder up must be refused with ArgumentException, and no file
            // may appear in the base directory itself.
            Assert.Throws<ArgumentException>(() => LogWrite.LogCreate("x", @"..\" + name));
            Assert.False(File.Exists(AppDomain.CurrentDomain.BaseDirectory + name + ".log"));
        }
    }
}
