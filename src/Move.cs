/*
 * Ties a dropped token button to its landing row and to the storyboard currently animating it.
 * GameItems swaps the fall storyboard for the bounce, then replays or stops whichever one is
 * stored.
 */
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace _4_In_A_Row_SL
{
    public class Move
    {
        private int row;
        private Button token;
        private Storyboard sb;
        public Storyboard Sb {
            get { return sb; }
            set { sb = value; }
        }

        public int Row
        {
            get { return row; }
            set { row = value; }
        }

        public Button Token
        {
            get { return token; }
            set { token = value; }
        }

        public Move(Button token, int row, Storyboard sb)
        {
            this.token = token;
            this.row = row;
            this.sb = sb;
        }
    }
}
