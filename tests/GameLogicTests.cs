/*
 * Builds GameLogic boards by writing player codes straight into boardMat, then checks what
 * checkBoardForWinner, tokenPlaceRowFinder and findBestMove return for them. Each test starts from
 * a fresh GameLogic(3), so no board state carries over between tests.
 */
using _4_In_A_Row_SL.BL;
using Xunit;

namespace _4_In_A_Row_SL.Tests
{
    public class GameLogicTests
    {
        // Players 1, 20 and 300; the bottom row is 5.
        static GameLogic Board(params (int row, int col, int player)[] cells)
        {
            var game = new GameLogic(3);
            foreach (var (row, col, player) in cells)
                game.boardMat[row, col] = player;
            return game;
        }

        [Fact]
        public void CheckBoardForWinnerFindsALineOfFourInEachDirectionAndNamesItsPlayer()
        {
            Assert.Equal(20, Board((5, 2, 20), (4, 2, 20), (3, 2, 20), (2, 2, 20)).checkBoardForWinner());
            Assert.Equal(1, Board((5, 1, 1), (5, 2, 1), (5, 3, 1), (5, 4, 1)).checkBoardForWinner());
            // Both diagonals are covered: this one runs from (2,0) down to the bottom row at
            // (5,3), and the next one runs the other way.
            Assert.Equal(300, Board((2, 0, 300), (3, 1, 300), (4, 2, 300), (5, 3, 300)).checkBoardForWinner());
            Assert.Equal(20, Board((5, 3, 20), (4, 4, 20), (3, 5, 20), (2, 6, 20)).checkBoardForWinner());
        }

        [Fact]
        public void CheckBoardForWinnerGivesZeroWithoutALineAndMinusOneOnAFullBoard()
        {
            // Column 0 holds 1, 20, 20, 300 from the bottom up, and the bottom row holds 1, 1, 1,
            // 20, so no player has four in a line.
            var game = Board((5, 0, 1), (5, 1, 1), (5, 2, 1), (5, 3, 20), (4, 0, 20), (3, 0, 20), (2, 0, 300));
            Assert.Equal(0, game.checkBoardForWinner());
            // Only Turn changes and the cells stay as they are, so the -1 comes from Turn reaching
            // ROWS * COLS.
            game.Turn = game.ROWS * game.COLS;
            Assert.Equal(-1, game.checkBoardForWinner());
        }

        [Fact]
        public void TokenPlaceRowFinderGivesTheLowestEmptyRowAndMarksItOnlyWhenAsked()
        {
            var game = Board((5, 3, 1));
            // With false the row is only found, so row 4 of column 3 stays 0; with true the
            // player's code is written there.
            Assert.Equal(4, game.tokenPlaceRowFinder(3, 20, false));
            Assert.Equal(0, game.boardMat[4, 3]);
            Assert.Equal(4, game.tokenPlaceRowFinder(3, 20, true));
            Assert.Equal(20, game.boardMat[4, 3]);
            for (int row = 0; row < game.ROWS; row++)
                game.boardMat[row, 6] = 1;
            // A column filled from row 0 to the bottom has no empty row left.
            Assert.Equal(-1, game.tokenPlaceRowFinder(6, 20, true));
        }

        [Fact]
        public void FindBestMoveCompletesItsOwnLineAtLevelOneAndStopsAnotherPlayersAtLevelTwo()
        {
            // Player 1 has three in column 4 (rows 5 to 3), so at level 1 it plays column 4; at
            // level 2 it blocks player 20's bottom-row three at column 3.
            Assert.Equal(4, Board((5, 4, 1), (4, 4, 1), (3, 4, 1), (5, 0, 20), (5, 1, 300)).findBestMove(1, 1));
            Assert.Equal(3, Board((5, 0, 20), (5, 1, 20), (5, 2, 20), (4, 0, 1), (4, 1, 300)).findBestMove(1, 2));
        }
    }
}
