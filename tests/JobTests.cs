/*
 * Drives the whole app through PhoneRuntime: Phone.Start shows the App's RootFrame, and Phone.Tap,
 * Phone.Wait and Phone.Back act as screen taps, seconds passing and the Back key. Every navigation
 * URI is recorded and Console output is captured, so tests can check where the app went and what
 * it printed. Tokens are Buttons on the current page's ContentPanel canvas, and a token counts as
 * placed when its top margin is zero.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using PhoneRuntime;
using Xunit;

// The stand-in runtime keeps one clock and one current Application.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace _4_In_A_Row_SL.Tests
{
    /// <summary>Each job as a person runs it on the phone: the app started, taps, time passing, Back.</summary>
    public class JobTests
    {
        /// <summary>
        /// xUnit makes a new instance per test, so each test gets a fresh App, output writer and
        /// address list.
        /// </summary>
        readonly App app = new App();
        readonly StringWriter output = new StringWriter();
        readonly List<string> addresses = new List<string>();

        public JobTests()
        {
            // Console.SetOut redirects the process-wide console, which is another reason the tests
            // must not run in parallel.
            Console.SetOut(output);
            // Subscribing before Phone.Start makes the first navigation, to the menu, the first
            // recorded address.
            app.RootFrame.Navigated += (sender, e) => addresses.Add(e.Uri.OriginalString);
            Phone.Start(app.RootFrame);
        }

        /// <summary>
        /// Looked up anew on every use, so after a navigation it names the new page's panel; a test
        /// that needs the old panel keeps its own reference.
        /// </summary>
        Canvas Panel => (Canvas)app.RootFrame.Content.FindName("ContentPanel");

        // Tokens dropped on the board; the others wait out of the screen or above the menu's labels.
        List<Button> Placed => Panel.Children.OfType<Button>().Where(token => token.Margin.Top == 0).ToList();

        string[] Labels => Panel.Children.OfType<TextBlock>().Select(label => label.Text).ToArray();

        /// <summary>
        /// Column 0 is tapped at x 20 and column 3 at x 362. On the menu, columns 2, 3 and 4 hit
        /// the three player labels and column 5 hits Start.
        /// </summary>
        static void TapColumn(int col) => Phone.Tap(col * 114 + 20, 200);

        /// <summary>
        /// Each digit is a column. The 0.75 s wait comes before every tap, because a tap made right
        /// after the page opens drops nothing.
        /// </summary>
        static void Play(string columns)
        {
            foreach (char col in columns)
            {
                Phone.Wait(0.75);
                TapColumn(col - '0');
            }
        }

        static string Image(Button token) => ((BitmapImage)((ImageBrush)token.Background).ImageSource).UriSource.OriginalString;

        [Fact]
        public void TheMenuPlaysItsDemoAndStartsANewBoardWhenADemoGameEnds()
        {
            Assert.IsType<MainMenu>(app.RootFrame.Content);
            Assert.Equal(new[] { "/MainMenu.xaml" }, addresses);
            // The demo's first token is placed by 0.3 s and its second by 0.6 s, and by 1.1 s the
            // first has come to rest at top 375.
            Phone.Wait(0.3);
            Button first = Assert.Single(Placed);
            Phone.Wait(0.3);
            Assert.Equal(2, Placed.Count);
            Phone.Wait(0.5);
            Assert.Equal(375, Canvas.GetTop(first));

            var counts = new List<int>();
            // Samples the placed count every 0.1 s for 20 s of demo play.
            for (int step = 0; step < 200; step++)
            {
                Phone.Wait(0.1);
                counts.Add(Placed.Count);
            }
            Assert.True(counts.Max() <= 4 * 7);
            // The first sample lower than the one before it marks the board being cleared; for
            // example, counts 12, 0, 1 give a cleared index pointing at the 0.
            int cleared = Enumerable.Range(1, counts.Count - 1).First(i => counts[i] < counts[i - 1]);
            Assert.True(counts[cleared - 1] >= 10);
            Assert.Equal(0, counts[cleared]);
            Assert.True(counts.Skip(cleared).Max() > 0);
        }

        [Fact]
        public void TappingOverAPlayersColumnStepsItsLabel()
        {
            var seen = new List<string>();
            for (int i = 0; i < 5; i++)
            {
                TapColumn(2);
                seen.Add(Labels[0]);
            }
            // Five taps step the first label through all five settings and back to Human.
            Assert.Equal(new[] { "Comp\nStupid", "Comp\nSmart", "Comp\nGenius", "Off", "Human" }, seen);
            TapColumn(3);
            TapColumn(4);
            // One tap each steps players 2 and 3 from their defaults, Comp Stupid and Comp Smart.
            Assert.Equal(new[] { "Human", "Comp\nSmart", "Comp\nGenius", "Start" }, Labels);
        }

        [Fact]
        public void StartGoesToTheGameWithEachPlayersCodeUnlessOnlyOnePlayerIsOn()
        {
            // Four taps set player 1 to Off and three set player 2 to Off, so Start is refused and
            // the menu stays.
            for (int i = 0; i < 4; i++)
                TapColumn(2);
            for (int i = 0; i < 3; i++)
                TapColumn(3);
            TapColumn(5);
            Assert.Contains("Only one player can be off", output.ToString());
            Assert.IsType<MainMenu>(app.RootFrame.Content);

            // One more tap brings player 2 round to Human, and Start then passes the codes: Off
            // -1, Human 0, Comp Smart 2.
            TapColumn(3);
            TapColumn(5);
            Assert.Equal(new[] { "/MainMenu.xaml", "/GamePage.xaml?Player1=-1&Player2=0&Player3=2" }, addresses);
            Assert.IsType<GamePage>(app.RootFrame.Content);
        }

        [Fact]
        public void ATapDropsTheTokenOfThePlayerOnTurnAndAComputerMovesByItself()
        {
            for (int i = 0; i < 3; i++)
                TapColumn(3);
            TapColumn(5);
            Assert.EndsWith("?Player1=0&Player2=-1&Player3=2", addresses.Last());

            // This tap comes straight after the page opens and is ignored.
            TapColumn(3);
            Assert.Empty(Placed);
            Phone.Wait(0.75);
            TapColumn(3);
            Button human = Assert.Single(Placed);
            // The left margin is col * 105 + 25, which gives 340 for column 3.
            Assert.Equal(new Thickness(3 * 105 + 25, 0, 0, 0), human.Margin);
            Assert.EndsWith("yellow_token.png", Image(human));

            Phone.Wait(0.75);
            Assert.Equal(375, Canvas.GetTop(human));
            Button computer = Placed.Last();
            Assert.Equal(2, Placed.Count);
            Assert.EndsWith("green_token.png", Image(computer));
            Assert.Contains(computer.Margin.Left, new[] { 2 * 105 + 25.0, 3 * 105 + 25.0, 4 * 105 + 25.0 });
            // x 799 lies past column 6's usual tap point and still drops in column 6, at margin
            // 655.
            Phone.Tap(799, 200);
            Assert.Equal(6 * 105 + 25, Placed.Last().Margin.Left);
        }

        [Fact]
        public void ATapOnAComputersTurnDropsNothing()
        {
            TapColumn(5);
            Assert.EndsWith("?Player1=0&Player2=1&Player3=2", addresses.Last());
            Play("3");
            Phone.Wait(0.75);
            Assert.Equal(2, Placed.Count);
            TapColumn(0);
            Assert.Equal(2, Placed.Count);
        }

        [Fact]
        public void AGameEndsWithItsWinnerOrATieAndAFreshBoard()
        {
            for (int i = 0; i < 4; i++)
                TapColumn(3);
            TapColumn(4);
            TapColumn(4);
            TapColumn(5);
            Assert.EndsWith("?Player1=0&Player2=0&Player3=-1", addresses.Last());

            // Players 1 and 2 alternate between columns 0 and 1, so player 1's fourth token in
            // column 0 wins on the seventh drop.
            Play("0101010");
            // The win shows between 2.5 s and 3 s after the last drop, and the board is cleared at
            // the same time.
            Phone.Wait(2.5);
            Assert.DoesNotContain("Winner", output.ToString());
            Assert.Equal(7, Placed.Count);
            Phone.Wait(0.5);
            Assert.Contains("The Winner is the Yellow Player", output.ToString());
            Assert.Empty(Placed);

            Play("333333222222444444011111155555500000666666");
            Assert.Equal(42, Placed.Count);
            Phone.Wait(3);
            Assert.Contains("There is a tie, try to play again...", output.ToString());
            Assert.Empty(Placed);

            // A tap on the full board shows the tie at once, and the board that follows is kept.
            Play("333333222222444444011111155555500000666666");
            Phone.Wait(1.5);
            // This tap on the full board reports the tie at once, and the single token dropped
            // next survives the later wait, so the tie is counted only twice in total.
            TapColumn(0);
            Play("0");
            Phone.Wait(3);
            Assert.Equal(2, output.ToString().Split("There is a tie").Length - 1);
            Assert.Single(Placed);

            // Back while the win is shown shows no result on the menu.
            Play("0101010");
            Phone.Wait(0.5);
            // Back here still returns true, and no second winner message is printed afterwards.
            Assert.True(Phone.Back());
            Phone.Wait(3);
            Assert.Equal(1, output.ToString().Split("The Winner").Length - 1);
        }

        [Fact]
        public void BackStopsTheGameForTheMenuWhoseDemoStartsOverAndClosesTheAppOnTheMenu()
        {
            var menu = app.RootFrame.Content;
            Phone.Wait(3);
            // Player 1 a computer too, so a game left running would go on dropping tokens; Back
            // comes at 1.4 s, before the game's tick at 1.5 s that the menu's 0.3 s below spans.
            TapColumn(2);
            TapColumn(5);
            // Keeps the game page's canvas so it can be inspected after Back.
            Canvas game = Panel;
            Phone.Wait(1.4);
            Assert.Single(Placed);

            Assert.True(Phone.Back());
            Assert.Same(menu, app.RootFrame.Content);
            Assert.Equal("/MainMenu.xaml", addresses.Last());
            Phone.Wait(0.3);
            // The menu's demo starts over: one placed token, and it is the panel's first child.
            Assert.Same(Panel.Children[0], Assert.Single(Placed));
            Assert.DoesNotContain(game.Children.OfType<Button>(), token => token.Margin.Top == 0);

            // On the menu, Back returns false, and the demo adds no further token after it.
            Assert.False(Phone.Back());
            Phone.Wait(1);
            Assert.Single(Placed);
        }
    }
}
