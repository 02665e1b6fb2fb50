/*
 * Runs a game screen where the query string sets each slot as empty (-1), human (0) or a computer
 * level (above 0). A 750 ms timer makes the computer move on its turns and re-enables taps. A tap
 * drops the human player's token in the tapped column. When GameItems reports the end, a message
 * is shown and the game restarts on the same GameItems.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Microsoft.Phone.Controls;
using System.Windows.Navigation;
using System.Resources;

namespace _4_In_A_Row_SL {
    public partial class GamePage : PhoneApplicationPage {

      internal Grid LayoutRoot;

      internal Canvas ContentPanel;

      private bool _contentLoaded;

      public void InitializeComponent() {
        if (this._contentLoaded) {
          return;
        }
        this._contentLoaded = true;
        Application.LoadComponent(this, new Uri("/4_In_A_Row_SL;component/GamePage.xaml", UriKind.Relative));
        this.LayoutRoot = (Grid)base.FindName("LayoutRoot");
        this.ContentPanel = (Canvas)base.FindName("ContentPanel");
      }

      GameItems gi;
      List<int> playersMode;
      DispatcherTimer moveTimer;
      bool tapReady;

      public GamePage() {
        InitializeComponent();

        moveTimer = new DispatcherTimer();
        moveTimer.Interval = new TimeSpan(0, 0, 0, 0, 750);
        moveTimer.Tick += new EventHandler(playMove);    
      }

      /// <summary>
      /// GameItems is built once per page. Its 42 buttons go into ContentPanel first, so
      /// Children[Turn] is the current turn's token. The background is added after them, so it is
      /// drawn on top.
      /// </summary>
      private void initGamePage() {
        if (gi == null) {
          gi = new GameItems(playersMode);
          gi.gameOver += new GameItems.GameOver(gi_gameOver);

          // we initalize the number of rows for this mobile project
          gi.Game.ROWS = 6;

          foreach (Button tok in gi.TokensList) {
            ContentPanel.Children.Add(tok);
          }

          ContentPanel.Children.Add(gi.BgImage);
        }

        // Removes only the first -1, so with one empty slot the remaining entries line up with
        // Turn % NumOfPlayers.
        playersMode.Remove(-1);

        gi.restartGame();
        moveTimer.Start();
      }

      protected override void OnNavigatedTo(NavigationEventArgs e) {
        playersMode = new List<int>();
        // Reads Player1 up to PlayerN, where N is the number of query parameters; Int32.Parse
        // throws if one is missing or not a number.
        for (int index = 1; index <= this.NavigationContext.QueryString.Count; index++) {
          int val = Int32.Parse(this.NavigationContext.QueryString["Player" + index]);
          playersMode.Add(val);
        }

        initGamePage();
      }

      protected override void OnNavigatedFrom(NavigationEventArgs e) {
        // stop the game timer loop and a pending end of game
        if (moveTimer != null)
          moveTimer.Stop();
        gi.restartGame();
      }

      private void gi_gameOver(string winner) {
        if (winner.Equals("Tie")) {
          MessageBox.Show("There is a tie, try to play again...");
        }
        else {
          MessageBox.Show(String.Format("The Winner is the {0} Player", winner));
        }

        restartGame();
      }

      private void ContentPanel_Tap(object sender, System.Windows.Input.GestureEventArgs e) {
        if (tapReady && !gi.Game.isGameBoardFull() && playersMode[gi.Game.Turn % gi.Game.NumOfPlayers] == 0) {
          tapReady = false;
          
          Point p = e.GetPosition(ContentPanel);
          Button tokenToDrop = (Button)ContentPanel.Children[gi.Game.Turn];
          // The column comes from the tap's X divided by the column width, e.g. X=250 with
          // ColWidth=114 gives column 2; the last 2 pixels (X=798 and up) stay in column 6.
          gi.tokenDropAnimation(tokenToDrop, Math.Min((int)p.X / gi.ColWidth, gi.Game.COLS - 1));
        }
        else if (gi.Game.isGameBoardFull()) {
          gi_gameOver("Tie");
        }
      }

      private void playMove(object sender, EventArgs e) {
        if (playersMode[gi.Game.Turn % gi.Game.NumOfPlayers] > 0) {
          gi.computerMove(gi.Game.Turn, playersMode[gi.Game.Turn % gi.Game.NumOfPlayers]);
        }
        tapReady = true;
      }

      private void restartGame() {
        initGamePage();
      }
    }
}
