/*
 * Keeps a 2D camera point that eases toward the focus given to SetFocus, closing 10% of the
 * remaining gap per Update call on each axis that is not locked. When one axis is locked, the
 * other axis is held strictly between lowerBound and higherBound. Callers read the result with
 * GetCameraPosition.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BobbinsQuest
{
    class Camera2D
    {
        private Point pos;
        private Point focus;
        private bool xLocked;
        private bool yLocked;
        private int lowerBound;
        private int higherBound;

        public Camera2D(int x, int y, bool LockX, bool LockY, int lowBound, int highBound)
        {
            pos = new Point(x, y);
            xLocked = LockX;
            yLocked = LockY;
            lowerBound = lowBound;
            higherBound = highBound;
        }

        public void Update(int time)
        {
            if (!xLocked)
            {
                if (yLocked == false || (pos.X < higherBound && pos.X > lowerBound))
                {
                    // The step is truncated to int. With pos.X 0 and focus.X 100 it moves 10, but
                    // once the gap is under 10 the step becomes 0 and the camera stops short of
                    // the focus.
                    pos.X += (int)(((float)this.focus.X - (float)pos.X) * .1f);
                }
            }
            if (!yLocked)
            {
                if (xLocked == false || (pos.Y < higherBound && pos.Y > lowerBound))
                {
                    pos.Y += (int)(((float)this.focus.Y - (float)pos.Y) * .1f);
                }
            }
            if (xLocked)
            {
                // With X locked, Y is clamped to the open range, so bounds 0 and 500 keep Y in
                // 1..499. This keeps the strict inside test above true on the next call.
                if (pos.Y >= higherBound)
                {
                    pos.Y = higherBound - 1;
                }
                if (pos.Y <= lowerBound)
                {
                    pos.Y = lowerBound + 1;
                }
            }
            if (yLocked)
            {
                if (pos.X >= higherBound)
                {
                    pos.X = higherBound - 1;
                }
                if (pos.X <= lowerBound)
                {
                    pos.X = lowerBound + 1;
                }
            }

        }

        public void SetFocus(Point focalPoint)
        {
            focus.X = focalPoint.X;
            focus.Y = focalPoint.Y;
        }

        public Point GetCameraPosition()
        {
            return pos;
        }
    }
}
