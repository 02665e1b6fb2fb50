/*
 * Runs the start menu: three labels that each cycle a player through the statuses in statusesDict,
 * a Start label that opens the game page with those choices, and a demo game behind them whose
 * moves come from gi.computerMove. The constructor builds the demo from GameItems, places its
 * tokens and the labels on ContentPanel, and starts a 300 ms timer whose playMove makes one move
 * per tick. Taps on ContentPanel are routed by column to the label handlers. Navigating away
 * resets and stops the demo, coming back resets and restarts it, and gi_gameOver starts a new demo
 * after each finished game.
 */
using _4_In_A_Row_SL.BL;
using Microsoft.Phone.Controls;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Navigation;
using System.Windows.Threading;

namespace _4_In_A_Row_SL
{
    public class MainMenu : PhoneApplicationPage
    {
        internal Grid LayoutRoot;

        internal Canvas ContentPanel;

        private bool _contentLoaded;

        /// <summary>
        /// Loads MainMenu.xaml only on the first call, then looks up the two named elements; the
        /// constructor uses ContentPanel right after, so this must run first.
        /// </summary>
        public void InitializeComponent()
        {
            if (this._contentLoaded)
            {
                return;
            }
            this._contentLoaded = true;
            Application.LoadComponent(this, new Uri("/4_In_A_Row_SL;component/MainMenu.xaml", UriKind.Relative));
            this.LayoutRoot = (Grid)base.FindName("LayoutRoot");
            this.ContentPanel = (Canvas)base.FindName("ContentPanel");
        }

        GameItems gi;
        DispatcherTimer  moveTimer;
        /// <summary>
        /// Moves made in the current demo game; it is also passed to computerMove as the move
        /// number, and every restart sets it back to 0.
        /// </summary>
        int timerCounter;
        Random rand;
        TextBlock[] lbls;
        /// <summary>
        /// Maps each status code, -1 to 3, to its label text; its keys are the values that a player
        /// label's Tag cycles through.
        /// </summary>
        Dictionary<int, string> statusesDict;
        string[] playerOptions = new  string[] {"Off", "Human", "Comp\nStupid", "Comp\nSmart", "Comp\nGenius"};
        int[] playerStatus = new int[] { -1, 0, 1, 2, 3 }; //-1 -  Off,0 - Human,1 - Comp Stupid,2 - Comp Smart, 3 - Comp Genius
        Button[] levelTokens;
        /// <summary>
        /// Mode given to computerMove for each demo player, picked by gi.Game.Turn modulo
        /// NumOfPlayers.
        /// </summary>
        List<int> playersMode;
        /// <summary>
        /// Label paddings indexed by status code plus one, so code -1 uses entry 0 and code 3 uses
        /// entry 4.
        /// </summary>
        List<Thickness> centerThickness;

        //constructor
        public MainMenu()
        {
            InitializeComponent();
            this.centerThickness = new List<Thickness>();
            this.centerThickness.Add(new Thickness(16,14,0,0));
            this.centerThickness.Add(new Thickness(0, 14,0, 0));
            this.centerThickness.Add(new Thickness(1, 1, 0, 0));
            this.centerThickness.Add(new Thickness(1, 1, 0, 0));
            this.centerThickness.Add(new Thickness(1, 1, 0, 0));
            statusesDict = new Dictionary<int, string>();
            statusesDict.Add(-1, "Off"); 
            statusesDict.Add(0, "Human"); 
            statusesDict.Add(1, "Comp\nStupid"); 
            statusesDict.Add(2, "Comp\nSmart"); 
            statusesDict.Add(3, "Comp\nGenius"); 
            this.rand = new Random();
            this.playersMode = new List<int>();
            playersMode.Add(1);
            playersMode.Add(1);
            playersMode.Add(1);
            gi = new GameItems(playersMode);
            gi.Game.ROWS = 4;
            timerCounter = 0;
            moveTimer = new DispatcherTimer();
            moveTimer.Interval = new TimeSpan(0, 0, 0, 0, 300);
            moveTimer.Tick += new EventHandler(playMove);
            foreach (Button item in gi.TokensList)
            {
                this.ContentPanel.Children.Add(item);
            }
            this.levelTokens = new Button[3];
            for (int i = 0; i < 3; i++)
            {
                // Reuses the last three children added, which are the last three tokens of
                // TokensList, as the tokens above the player columns; for i from 0 to 2 the left
                // margins come to 235, 340 and 445.
                Button b = (Button) this.ContentPanel.Children[this.ContentPanel.Children.Count - 3 + i];
                b.Margin = new Thickness(((i + 2) * 105 +  25 ),-35,0,0);
                b.Tag = i;
                this.levelTokens[i] = b;
            }
            this.ContentPanel.Children.Add(gi.BgImage);
            // One handler for the whole panel picks a label by column; see ContentPanel_Tap.
            this.ContentPanel.Tap += new EventHandler<GestureEventArgs>(ContentPanel_Tap);
            this.lbls = new TextBlock[4];
           
            for (int i = 0; i < 4; i++)
            {
                lbls[i] = new TextBlock();
                lbls[i].VerticalAlignment = VerticalAlignment.Top;
                lbls[i].HorizontalAlignment = HorizontalAlignment.Left;
                // Each label moves one column right with a shrinking offset: label 0 sits at
                // 2*ColWidth+40 and label 3 at 5*ColWidth+16.
                lbls[i].Margin = new Thickness(gi.ColWidth * (2+i)+ (5-i)*8, 90, 0, 0);
                if (i != 3)
                {
                    // Labels 0 to 2 start as Human, Comp Stupid and Comp Smart; Tag i is their
                    // status code, matching the keys of statusesDict and entry i+1 of
                    // centerThickness.
                    lbls[i].Padding = this.centerThickness[i+1];
                    lbls[i].Text = playerOptions[i+1];
                    lbls[i].Tag = i;      
                }
                else
                {
                    lbls[i].Text = "Start";
                    lbls[i].Padding = new Thickness(10, 14, 0, 0);
                    lbls[i].Tap += new EventHandler<GestureEventArgs>(Start_Tap);

                }
                ContentPanel.Children.Add(lbls[i]);
            }
            gi.gameOver += new GameItems.GameOver(gi_gameOver);
            moveTimer.Start();
        }

        void ContentPanel_Tap(object sender, GestureEventArgs e)
        {
            Point point = e.GetPosition(ContentPanel);
            // X is truncated and then divided by the column width, so any point in columns 2 to 5
            // picks a label, and every other column returns without doing anything.
            int sel = (int)(point.X) / gi.ColWidth;
            switch (sel)
            {
                case 2:
                    MainMenuLabel_Tap(lbls[0], e);
                    break;
                case 3:
                    MainMenuLabel_Tap(lbls[1], e);
                    break;
                case 4:
                    MainMenuLabel_Tap(lbls[2], e);
                    break;
                case 5:
                    Start_Tap(lbls[3], e);
                    break;
                default:
                    return;
            }
        }

        void Start_Tap(object sender, GestureEventArgs e)
        {
            // Opens the game page only when at least two of the three labels are not Off;
            // otherwise it shows the message and stays on the menu.
            if (countOnPlayers() > 1) {
                // The query carries the three label Tags as status codes, with -1 for off.
                NavigationService.Navigate(new Uri(string.Format("/GamePage.xaml?Player1={0}&Player2={1}&Player3={2}", lbls[0].Tag, lbls[1].Tag, lbls[2].Tag), UriKind.Relative));
            }
            else {
                MessageBox.Show("Only one player can be off"); 
            }
        }

        private int countOnPlayers(){
            // Counts labels 0 to 2 whose text differs from playerOptions[0], "Off"; the Start
            // label is not counted.
            int count = 0;
            for (int i = 0; i < 3; i++)
                if(!lbls[i].Text.Equals(playerOptions[0])){
                    count++;
                }
            return count;
        }

        void MainMenuLabel_Tap(object sender, GestureEventArgs e)
        {
            TextBlock tb = (TextBlock)sender;
            // Steps the status code: Tag 0 becomes 1, Tag 3 becomes 4, which the check below turns
            // into -1, and -1 becomes 0, so the cycle runs -1, 0, 1, 2, 3.
            int index = Convert.ToInt32(tb.Tag) + 1;
            index = index % this.statusesDict.Count;
          
            if (index == 4)
                index = -1;
            // Padding, text and Tag change together, so the Tag stays the status code that
            // Start_Tap sends.
            tb.Padding = this.centerThickness[index + 1];
            tb.Text = this.statusesDict[index];
            tb.Tag = index;
        }

        void playMove(object sender, EventArgs e)
        {
           
            // Makes one demo move per tick while fewer than ROWS*COLS moves have been made and
            // WinnerToken is -1; after that the timer stops, and only gi_gameOver or OnNavigatedTo
            // starts it again.
            if (timerCounter < gi.Game.ROWS * gi.Game.COLS && gi.WinnerToken == -1)
            {
                // The mode comes from playersMode at the current turn, wrapping around with
                // NumOfPlayers.
                this.gi.computerMove(timerCounter, this.playersMode[gi.Game.Turn % gi.Game.NumOfPlayers]);
            }
            else
            {
                moveTimer.Stop();
            }
            timerCounter++;
        }

        void gi_gameOver(string winner)
        {
            // Starts the next demo from move 0 as soon as one ends, so the menu keeps playing
            // games.
            timerCounter = 0;
            gi.restartGame();
            moveTimer.Start();
        }

        void restartGame()
        {
            timerCounter = 0;
            gi.restartGame();
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            // Resets the demo and stops its timer so that no moves run while another page is
            // shown.
            restartGame();
            moveTimer.Stop();

        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            // Resets rather than resumes, so coming back always shows a new demo game.
            restartGame();
            moveTimer.Start();
        }

    }
}
