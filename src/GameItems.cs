/*
 * Builds the visual side of a game on top of a GameLogic instance: one button per cell, kept off
 * screen until dropped, a background image, and one brush and colour name per active player. A
 * drop marks the board, starts a fall storyboard and records the move on both lastMoves and
 * jumpQueue. When a fall ends, the oldest queued move gets a short bounce. When the last bounce
 * ends on a won or full board, a 600 ms timer raises gameOver on its third tick. tapReady blocks
 * new drops while a move is being placed.
 */
using _4_In_A_Row_SL.BL;
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Windows;

namespace _4_In_A_Row_SL
{
    public class GameItems
    {
        public delegate void GameOver(String winner);

        /// <summary>
        /// Raised from pendingEndGameAnimation with the winner's colour name or "Tie".
        /// </summary>
        public event GameOver gameOver;

        int tokenHeight = 160 , tokenWidth = 160;
        public const int WIDTH = 800, HEIGHT = 480;
        /// <summary>
        /// Holds the Turn on which a winning drop was made, or -1 while nobody has won.
        /// </summary>
        int winnerToken = -1;
        int colWidth;
        public int WinnerToken
        {
            get { return winnerToken; }
            set { winnerToken = value; }
        }
        GameLogic game;
        List<ImageBrush> tokenBrushesList;
        List<Button> tokensList;
        Stack<Move> lastMoves;
        Image bgImage;
        List<String> playerColors;
        Queue<Move> jumpQueue;
        bool tapReady;
        DispatcherTimer gameEndTimer;
        int timerCounter;
        int jumpDone;
        Thickness outOfScreen;
        bool endGame;

        public Stack<Move> LastMoves
        {
            get { return lastMoves; }
            set{lastMoves=value;}
        }

        public bool TapReady
        {
            get { return tapReady; }
            set { tapReady = value; }
        }

        public int ColWidth
        {
            get { return colWidth; }
            set { colWidth = value; }
        }

        public int TokenHeight
        {
            get { return tokenHeight; }
            set { tokenHeight = value; }
        }

        public GameLogic Game
        {
            get { return game; }
            set { game = value; }
        }

         public Image BgImage
        {
            get { return bgImage; }
            set {bgImage = value;}
        }

        public List<Button> TokensList
        {
            get { return tokensList; }
            set {tokensList = value; }
        }

        /// <summary>
        /// playersMode is read at indexes 0 to 2, so it needs at least three entries. -1 marks an
        /// empty slot and any other value counts as a player. Active slots get yellow, red and
        /// green in that order, so with slots 0 and 2 active the players are yellow and green.
        /// </summary>
        public GameItems(List<int> playersMode)
        {
            lastMoves = new Stack<Move>();
            jumpQueue = new Queue<Move>();
            outOfScreen = new Thickness(1000, 1000, 0, 0);
            timerCounter = 0;
            gameEndTimer = new DispatcherTimer();
            gameEndTimer.Interval = new TimeSpan(0, 0, 0, 0, 600);
            gameEndTimer.Tick += new EventHandler(pendingEndGameAnimation);
            int numOfPlayers = 0;
            for (int i = 0; i < playersMode.Count; i++)
            {
                if (playersMode[i] != -1)
                {
                    numOfPlayers++;
                }
            }
            game = new GameLogic(numOfPlayers);
            this.tokensList = new List<Button>();
            // 800 / 7 gives 114 with integer division; GamePage uses this value to map taps to
            // columns.
            colWidth = GameItems.WIDTH / game.COLS;
            tokenBrushesList = new List<ImageBrush>();
            playerColors = new List<string>();
            ImageBrush img = new ImageBrush();
            img.ImageSource = new BitmapImage(new Uri("images\\bg.png", UriKind.Relative));
            if(playersMode[0] != -1){
                 ImageBrush yellow = new ImageBrush();
                 yellow.ImageSource = new BitmapImage(new Uri("images\\yellow_token.png", UriKind.Relative));
                 tokenBrushesList.Add(yellow);
                 playerColors.Add("Yellow");
            }
            if(playersMode[1] != -1){
                ImageBrush red = new ImageBrush();
                red.ImageSource = new BitmapImage(new Uri("images\\red_token.png", UriKind.Relative));
                tokenBrushesList.Add(red);
                playerColors.Add("Red");
            }
            if(playersMode[2] != -1){
                ImageBrush green = new ImageBrush();
                green.ImageSource = new BitmapImage(new Uri("images\\green_token.png", UriKind.Relative));
                tokenBrushesList.Add(green);
                playerColors.Add("Green");
            }
            SolidColorBrush transparentBrush = new SolidColorBrush(Color.FromArgb(0,0,0,0));
            // One button per cell; token i gets brush i % numOfPlayers, so buttons must be used in
            // order for colours to follow the turn order.
            for (int i = 0; i < game.ROWS * game.COLS; i++)
            {
                Button newToken = new Button();
                newToken.VerticalAlignment = VerticalAlignment.Top;
                newToken.HorizontalAlignment = HorizontalAlignment.Left;
                newToken.Width = tokenWidth;
                newToken.Height = tokenHeight;
                newToken.Margin =outOfScreen;
                newToken.Padding = new Thickness(0, 0, 0, 0);
                newToken.Background = tokenBrushesList[i % numOfPlayers];
                newToken.BorderBrush = transparentBrush;
                tokensList.Add(newToken);
            }
            //set bg
            bgImage = new Image();
            bgImage.Source = img.ImageSource;
            bgImage.VerticalAlignment = VerticalAlignment.Top;
            bgImage.HorizontalAlignment = HorizontalAlignment.Left;
            bgImage.Width = WIDTH;
            bgImage.Height = HEIGHT;
            tapReady = true;
            endGame = false;
           
        }


        /// <summary>
        /// Does nothing unless tapReady is set. It clears tapReady while the drop is set up, so a
        /// second tap cannot place a token for the same turn.
        /// </summary>
        public void tokenDropAnimation(Button token, int col)
        {
            if (tapReady)
            {
                tapReady = false;
                token.Visibility = Visibility.Visible;
                // Marks the board with the current player's value right away; the animation only
                // shows a change that has already been made.
                int selectedRow = game.tokenPlaceRowFinder(col, game.MultArr[game.Turn % game.NumOfPlayers], true);
                if (selectedRow != -1)
                {
                    token.VerticalAlignment = VerticalAlignment.Top;
                    token.HorizontalAlignment = HorizontalAlignment.Left;
                    // Columns sit 105 px apart starting at x = 25, e.g. column 3 lands at 340.
                    token.Margin = new Thickness(col * 105 +  25 , 0 ,0, 0);
                    DoubleAnimation firstAnimation = new DoubleAnimation();
                    firstAnimation.From = -1 * tokenHeight;
                    // The token falls from one token height above the top to 80 px per row minus
                    // 25. Row 5 (bottom) ends at Canvas.Top 375 and row 0 at -25, while MAX_ROWS
                    // equals ROWS.
                    firstAnimation.To = tokenWidth / 2 * (selectedRow + game.MAX_ROWS - game.ROWS)  - 25 ;
                    firstAnimation.SpeedRatio = 1.5;
                    Storyboard sb = new Storyboard();
                    Storyboard.SetTargetProperty(firstAnimation, new PropertyPath(Canvas.TopProperty));
                    Storyboard.SetTarget(firstAnimation, token);
                    sb.Children.Add(firstAnimation);
                    sb.Completed += new EventHandler(firstTokenFall_Completed);
                    Move m = new Move(token, selectedRow, sb);
                    lastMoves.Push(m);
                    jumpQueue.Enqueue(m);
                    sb.Begin();
                    // A winning drop leaves Turn on the winner's turn, stores it in winnerToken
                    // and keeps tapReady false. Otherwise the turn moves on and taps are allowed
                    // again.
                    int gameWinner = game.checkBoardForWinner();
                    if (gameWinner == 0)
                    {
                        game.Turn = game.Turn + 1;
                        tapReady = true;
                    }
                    else
                    {
                        this.winnerToken = game.Turn;
                    }
                }
                else
                {
                    // A full column lets the same player tap again, unless the game is already
                    // won.
                    if (winnerToken == -1)
                    {
                        tapReady = true;
                    }
                }
            }
            // Once the board is full, no further drop is accepted.
            if (game.isGameBoardFull())
            {
                tapReady = false;
            }

        }

        /// <summary>
        /// Hides every token, stops each recorded storyboard and the end timer, and clears all move
        /// and end state before initGame empties the board. The same buttons are reused for the
        /// next game.
        /// </summary>
        public void restartGame()
        {
            for (int i = 0; i < game.ROWS * game.COLS; i++)
            {
                Button token = tokensList[i];
                token.Margin = outOfScreen;
                token.Visibility = Visibility.Collapsed;
            }
            foreach (Move item in LastMoves)
            {
                item.Sb.Stop();
                
            }
            gameEndTimer.Stop();
            timerCounter = 0;
            endGame = false;
            winnerToken = -1;
            tapReady = true;
            jumpDone = 0;
            lastMoves.Clear();
            jumpQueue.Clear();
            game.initGame();
        }


        /// <summary>
        /// Runs once per finished fall and takes the oldest queued move. All falls use the same
        /// settings, so they finish in the order they started and the queue order matches. The
        /// bounce lifts the token 35 px and returns it. It also replaces the move's storyboard, so
        /// later stop and replay calls act on the bounce.
        /// </summary>
        private void firstTokenFall_Completed(object sender, EventArgs e)
        {

            Storyboard storyboard = (Storyboard)sender;
            storyboard.Stop();
            if (jumpQueue.Count > 0)
            {
                Move m = jumpQueue.Dequeue();
                DoubleAnimation jumping = new DoubleAnimation();
                jumping.From = tokenWidth / 2 * (m.Row + game.MAX_ROWS - game.ROWS)  - 25 ;
                jumping.To = tokenWidth / 2 * (m.Row + game.MAX_ROWS - game.ROWS)  - 60;
                jumping.SpeedRatio = 5.5;
                jumping.AutoReverse = true;
                Storyboard anim = new Storyboard();
                Storyboard.SetTargetProperty(jumping, new PropertyPath(Canvas.TopProperty));
                Storyboard.SetTarget(jumping, m.Token);
                anim.Children.Add(jumping);
                anim.Completed += new EventHandler(secondTokenFall_Completed);
                m.Sb = anim;
                anim.Begin();
            }
        }

        /// <summary>
        /// After the last queued bounce, a recorded win (winnerToken equals Turn, which -1 never
        /// does) replays every move's bounce three times and starts the end timer. A full board
        /// with no winner starts the timer alone. endGame keeps either branch from running twice.
        /// </summary>
        private void secondTokenFall_Completed(object sender, EventArgs e)
        {
            jumpDone += 1;
            if (jumpQueue.Count == 0 && winnerToken == game.Turn && !endGame)
            {
                endGame = true;
                foreach (Move item in lastMoves)
                {
                    item.Sb.RepeatBehavior = new RepeatBehavior(3);
                    item.Sb.Begin();
                }
                gameEndTimer.Start();
            }
            else if (winnerToken == -1 && game.isGameBoardFull() && !endGame)
            {
                endGame = true;
                gameEndTimer.Start();
            }

        }

        /// <summary>
        /// Because of the post-increment, the third tick stops the timer, about 1.8 s after it
        /// starts. The winner's colour is looked up with Turn, which a win left unchanged.
        /// </summary>
        private void pendingEndGameAnimation(object sender, EventArgs e)
        {
            if (timerCounter++ == 2)
            {
                gameEndTimer.Stop();
                timerCounter = 0;
                foreach (Move item in lastMoves)
                {
                    item.Sb.Stop();
                }
                if (winnerToken != -1)
                    gameOver(playerColors[game.Turn % game.NumOfPlayers]);
                else
                    gameOver("Tie");
            }
        }
        /// <summary>
        /// Asks findBestMove for a column for the current player's value at the given level, then
        /// drops token tokenIndex there while nobody has won. If no move is possible on a full
        /// board, it starts the tie sequence instead.
        /// </summary>
        public void computerMove(int tokenIndex, int level)
        {
            int sel = this.game.findBestMove(this.game.MultArr[game.Turn % game.NumOfPlayers], level);
            if (sel != -1 && this.winnerToken == -1 && tokenIndex < this.game.ROWS * this.game.COLS)
            {
                this.tokenDropAnimation(this.tokensList[tokenIndex], sel);
            }
            else if (this.game.isGameBoardFull() && !this.endGame)
            {
                this.endGame = true;
                this.gameEndTimer.Start();
            }
        }

    }
}
