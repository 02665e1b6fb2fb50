/*
 * Keeps the board as a grid of ints, where 0 is empty and each player is marked by its MultArr
 * value, and decides drops, wins and computer moves on it. tokenPlaceRowFinder finds the lowest
 * free cell of a column, and checkBoardForWinner sums runs of cells to spot four in a row.
 * findBestMove probes by writing a token into boardMat, checking for a winner and clearing the
 * cell again. Turn is the shared move count: callers advance it, and the full-board, tie and
 * early-game tests compare it with ROWS*COLS.
 */
using System;
using System.Collections.Generic;

namespace _4_In_A_Row_SL.BL
{
    public class GameLogic
    {
        Random rand;
        int turn;
        int numOfPlayers;
        public int[,] boardMat;
        List<int> multArr;
        bool endGame;
        public List<int> MultArr
        {
            get { return multArr; }
            set { multArr = value; }
        }

        public int Turn
        {
            get { return turn; }
            set { turn = value; }
        }

        public int NumOfPlayers
        {
            get { return numOfPlayers; }
            set { numOfPlayers = value; }
        }

        public int ROWS = 6;
        public int MAX_ROWS = 6;
        public int COLS = 7;

        /// <summary>
        /// With three players multArr becomes 1, 20, 300. Three cells then sum to three times a
        /// player's value only when all three hold that value, which is what checkBoardForWinner
        /// relies on.
        /// </summary>
        public GameLogic(int numOfPlayers)
        {
            boardMat = new int[ROWS, COLS];
            rand = new Random();
            endGame = false;
            NumOfPlayers = numOfPlayers;
            multArr = new List<int>();
            int multFactor = 1;
            for (int i = 1; i <= numOfPlayers; i++)
            {
                multArr.Add(i * multFactor);
                multFactor *= 10;
            }
            initGame();
        }

        /// <summary>
        /// Scans upward from the bottom row and returns the first empty row, writing player there
        /// when mark is true. A full column ends the loop at -1, which callers read as no room.
        /// </summary>
        public int tokenPlaceRowFinder(int sel, int player, bool mark)
        {
            int i = ROWS - 1;
            for (; i >= 0; i--)
            {
                if (boardMat[i, sel] == 0)
                {
                    if (!mark)
                        break;
                    boardMat[i, sel] = player;
                    break;
                }
            }
            return i;
        }

        public int findBestMove(int player, int level)
        {
            int sel = -1;
            // Level 3 and up places player's token in each column whose landing row is below the
            // top, then asks level 2 for a move. The first answer other than -1 is kept, but the
            // blocks below still run and can overwrite it.
            if (level > 2)
            {
                for (int i = 0; i < COLS; i++)
                {
                    int selectedRow = tokenPlaceRowFinder(i, player, false);
                    if (selectedRow > 0)
                    {
                        int temp = boardMat[selectedRow, i];
                        boardMat[selectedRow, i] = player;
                        int sel1 = findBestMove(player,2);
                        boardMat[selectedRow, i] = temp;
                        if (sel1 != -1)
                        {
                            sel = sel1;
                            break;
                        }
                    }
                }
            }
            // Blocking: tries every other player's value in each open column's landing cell and
            // picks a column where that player would win. Only the inner loop breaks, so the last
            // such column found is kept.
            if (level > 1)
            {
                for (int i = 0; i < COLS; i++)
                {
                    int selectedRow = tokenPlaceRowFinder(i, player, false);
                    if (selectedRow != -1)
                    {
                        for (int j = 0; j < multArr.Count; j++)
                        {
                            if (multArr[j] != player)
                            {
                                boardMat[selectedRow, i] = multArr[j];
                                int gameWinner = checkBoardForWinner();
                                boardMat[selectedRow, i] = 0;
                                if (gameWinner == multArr[j])
                                {
                                    sel = i;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            // A column that produces a winner when player's own value is placed there overrides
            // any block chosen above.
            if (level > 0)
            {
                for (int i = 0; i < COLS; i++)
                {
                    int selectedRow = tokenPlaceRowFinder(i, player, false);
                    if (selectedRow != -1)
                    {
                        boardMat[selectedRow, i] = player;
                        int gameWinner = checkBoardForWinner();
                        boardMat[selectedRow, i] = 0;
                        if (gameWinner > 0)
                        {
                            sel = i;
                            break;
                        }
                    }
                }
            }
            // Before Turn 14 (42 / 3 on a 6x7 board), levels 2 and up pick among columns 2 to 4,
            // since findRandomPosition(2, 5) uses rand.Next(3) + 2.
            if (sel == -1 && level > 1 && turn < (ROWS * COLS) / 3)
            {
                sel = findRandomPosition(2, COLS - 2);
            }
            if (sel == -1)
            {
                sel = findRandomPosition(0, COLS);
            }
            return sel;
        }

        /// <summary>
        /// Checks each occupied cell, top row first, against the three cells below it, down-right,
        /// up-right and to its right. The down-right diagonal is tried only when the vertical test
        /// fails. A hit breaks the column loop, and the winningMove test then breaks the row loop.
        /// </summary>
        public int checkBoardForWinner()
        {
            bool winningMove = false;
            int winner = 0;
            for (int i = 0; i < ROWS; i++)
            {
                for (int j = 0; j < COLS; j++)
                {
                    if (boardMat[i, j] != 0)
                    {
                        winner = boardMat[i, j];
                        //vertical
                        if (i + 3 < ROWS)
                        {
                            if (boardMat[i + 1, j] + boardMat[i + 2, j] + boardMat[i + 3, j] == (winner * 3))
                            {
                                winningMove = true;
                                printMat();
                                break;
                            }
                            else if (j + 3 < COLS)
                            {
                                if (boardMat[i + 1, j + 1] + boardMat[i + 2, j + 2] + boardMat[i + 3, j + 3] == (winner * 3))
                                {
                                    winningMove = true;
                                    break;
                                }
                            }
                        }
                        if (j + 3 < COLS)
                        {
                            if (i - 3 >= 0)
                            {
                                if (boardMat[i - 1, j + 1] + boardMat[i - 2, j + 2] + boardMat[i - 3, j + 3] == (winner * 3))
                                {
                                    winningMove = true;
                                    break;
                                }
                            }
                            if (boardMat[i, j + 1] + boardMat[i, j + 2] + boardMat[i, j + 3] == (winner * 3))
                            {
                                winningMove = true;
                                break;
                            }
                        }
                    }
                }
                if (winningMove)
                    break;
            }
            //scores
            if (!winningMove && turn == (ROWS * COLS))
            {
                // -1 means a tie and needs Turn to equal ROWS*COLS exactly. 0 means no line, and a
                // found line returns the winner's value, e.g. 20.
                return -1;
            }
            else if (!winningMove)
            {
                return 0;
            }
            return winner;
        }


        public void initGame()
        {
            Turn = 0;
            for (int i = 0; i < ROWS; i++)
            {
                for (int j = 0; j < COLS; j++)
                {
                    boardMat[i, j] = 0;
                }
            }
        }

        public void printMat()
        {
            for (int i = 0; i < ROWS; i++)
            {
                for (int j = 0; j < COLS; j++)
                {
                    System.Console.Write(boardMat[i, j] + " ");
                }
                System.Console.WriteLine();
            }

        }

        /// <summary>
        /// Draws a column in [minCol, maxCol) and, while that column is full, redraws over all
        /// columns. If Turn is below ROWS*COLS and counts the tokens placed, some column has room,
        /// so the loop ends. Returns -1 on a full board.
        /// </summary>
        public int findRandomPosition(int minCol, int maxCol)
        {
            int selectedCol = -1;
            if(!isGameBoardFull()){
                selectedCol = rand.Next(maxCol - minCol) + minCol;
                while (tokenPlaceRowFinder(selectedCol, (turn % numOfPlayers) + 1, false) == -1)
                {
                    selectedCol = rand.Next(COLS);
                }
            }
            return selectedCol;
        }

        /// <summary>
        /// A winner makes this true only on the first call, because that call sets endGame. After
        /// that, only Turn reaching ROWS*COLS does.
        /// </summary>
        public bool isGameOver()
        {
           if(turn >= ROWS * COLS || (checkBoardForWinner() != 0 && !endGame))
            {
                endGame = true;
                return true;
            }
            return false;
        }

        public bool isGameBoardFull()
        {
            if(turn >= ROWS * COLS){
                return true;
            }
            return false;
        }
    } 
}
