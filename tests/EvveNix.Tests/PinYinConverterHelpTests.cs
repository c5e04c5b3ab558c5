using Xunit;

namespace EvveNix.Tests
{
    public class PinYinConverterHelpTests
    {
        [Theory]
        [InlineData("中国", "zhongguo")]
        // 行 reads háng, xìng, xíng, hàng, héng: three spellings once the tones are dropped.
        [InlineData("行", "hangxingheng")]
        [InlineData("长", "changzhang")]
        [InlineData("a1 b", "ab")]
        public void GivesEverySpelling(string text, string expected)
        {
            Assert.Equal(expected, PinYinConverterHelp.GetTotalPingYin(text));
        }
    }
}
