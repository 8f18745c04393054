/*
 * Checks that the loading panel's slider image widens as the player waits, by parsing its width
 * from the panel's shown text.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
    public class StartTests
    {
        /// <summary>
        /// Reads the width from text like "ImageSlider [image size 95x33]"; text without that
        /// pattern makes the parse fail.
        /// </summary>
        static int BarWidth(string shown) => int.Parse(Regex.Match(shown, @"ImageSlider \[image size (\d+)x33\]").Groups[1].Value);

        [Fact]
        public void LoadingBarFillsOverFiveSeconds()
        {
            var output = PlayerRun.Run(PlayerRun.NewSave(), "wait 1", "show LoadingPanel", "wait 2", "show LoadingPanel");
            int first = BarWidth(PlayerRun.Shown(output, 0)), second = BarWidth(PlayerRun.Shown(output, 1));
            // The first reading is taken after one second of waiting and the second after three,
            // so each range allows some timing slack.
            Assert.InRange(first, 80, 110);
            Assert.InRange(second, 260, 300);
        }
    }
}
