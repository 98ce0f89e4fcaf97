/*
 * Draws a number from 0 to 999 as a width by height bool bitmap in seven-segment style, indexed
 * [x, y] with y = 0 as the bottom row. GetGrid clamps the number and draws a single digit at full
 * size. For two or three digits, it draws each digit into a narrower block with GetDigitGrid and
 * copies the blocks left to right with blank gap columns between them. GetDigitGrid lights the
 * bars of one digit: rows at the bottom, middle and top, and columns at the left edge, right edge
 * or centre. DrawDebugGrid turns a grid into text rows, top row first.
 */
using System;
using UnityEngine;

namespace DorreMex.HappySliders
{
    /// <summary>
    ///     This class transforms a number into a bitmap.
    /// </summary>
    public class DigitToGrid
    {
        /// <summary>
        /// The returned array is always width by height; the digit blocks are placed inside it from
        /// the left.
        /// </summary>
        public static bool[,] GetGrid(int number, int width, int height)
        {
            // Clamped first, so -5 draws 0 and 1234 draws 999.
            number = Mathf.Clamp(number, 0, 999);
            // An integer quotient below 1 means a single digit, which fills the whole grid.
            if (number / 10 < 1)
            {
                return GetDigitGrid(number, width, height);
            }
            // Cells not copied from a digit block stay false and form the gaps.
            var expandedForm = new bool[width, height];
            if (number / 100 < 1)
            {
                // Example: width 12 gives blocks of 5 and a gap of 2, so the tens fill columns 0-4
                // and the units 7-11; width 11 gives a gap of 1, with the units in 6-10. Width
                // must be at least 3, or the blocks are 0 wide.
                int blockWidth = (width - 1) / 2;
                int gapWidth = width - 2 * blockWidth;
                bool[,] tensForm = GetDigitGrid(number / 10, blockWidth, height);
                bool[,] unitsForm = GetDigitGrid(number % 10, blockWidth, height);
                for (int lineCounter = 0; lineCounter < height; lineCounter++)
                {
                    for (int bitsCounter = 0; bitsCounter < blockWidth; bitsCounter++)
                    {
                        expandedForm[bitsCounter, lineCounter] = tensForm[bitsCounter, lineCounter];
                    }
                    // The units block is right-aligned: it starts after one block and the gap and
                    // runs to the last column.
                    for (int bitsCounter = blockWidth + gapWidth; bitsCounter < width; bitsCounter++)
                    {
                        expandedForm[bitsCounter, lineCounter] = unitsForm[bitsCounter - (blockWidth + gapWidth), lineCounter];
                    }
                }
            }
            else if (number / 1000 < 1)
            {
                int blockWidth;
                int gapWidth;
                if (width != 12) // Important hack to center 1s and 7s nicely
                {
                    // Example: width 15 gives blocks of 4 and gaps of 1, filling columns 0-3, 5-8
                    // and 10-13 and leaving column 14 blank. Width must be at least 5 for blocks
                    // of at least 1.
                    blockWidth = (width + 1) / 3 - 1;
                    gapWidth = (width - 3 * blockWidth) / 2;
                }
                else
                {
                    // At width 12 the digits fill columns 0-2, 4-6 and 8-10, and column 11 stays
                    // blank.
                    blockWidth = 3;
                    gapWidth = 1;
                }
                var hundredsForm = GetDigitGrid(number / 100, blockWidth, height);
                // Integer division then modulo picks the middle digit, so 472 gives 7.
                var tensForm = GetDigitGrid(number / 10 % 10, blockWidth, height);
                var unitsForm = GetDigitGrid(number % 10, blockWidth, height);
                for (int lineCounter = 0; lineCounter < height; lineCounter++)
                {
                    for (int bitsCounter = 0; bitsCounter < blockWidth; bitsCounter++)
                    {
                        expandedForm[bitsCounter, lineCounter] = hundredsForm[bitsCounter, lineCounter];
                    }
                    for (int bitsCounter = blockWidth + gapWidth; bitsCounter < 2 * blockWidth + gapWidth; bitsCounter++)
                    {
                        expandedForm[bitsCounter, lineCounter] = tensForm[bitsCounter - (blockWidth + gapWidth), lineCounter];
                    }
                    // The units block starts after two blocks and two gaps.
                    for (int bitsCounter = 2 * (blockWidth + gapWidth); bitsCounter < 3 * blockWidth + 2 * gapWidth; bitsCounter++)
                    {
                        expandedForm[bitsCounter, lineCounter] = unitsForm[bitsCounter - (2 * (blockWidth + gapWidth)), lineCounter];
                    }
                }
            }

            return expandedForm;
        }

        /// <param name="digit">The number that will be transformed into a bitmap</param>
        /// <param name="width">The desired width of the returned bitmap</param>
        /// <param name="height">The desired height of the returned bitmap</param>
        /// <returns>
        ///     A bitmap (2d array of bools) of the specified dimensions and represents the digit.
        /// </returns>
        /// <exception cref="Exception"> Throws this exception if you pass a number that is not a digit (only digits are handled). </exception>
        public static bool[,] GetDigitGrid(int digit, int width, int height)
        {
            // Width and height must be at least 1, or the writes at index 0 or width - 1 go out of
            // range for digits that draw there.
            var newGrid = new bool[width, height];

            int middleWidth, middleHeight;
            int safeHeightIndex = 0; // Height index below which we can guarantee a straight line if a zero would be printed
            // An even height leaves row 0 blank so the bars span an odd number of rows with the
            // middle bar centred. Example: height 6 uses rows 1-5 with the middle at 3; height 5
            // uses rows 0-4 with the middle at 2.
            if (height % 2 == 0)
            {
                middleWidth = width / 2;
                middleHeight = height / 2;
                safeHeightIndex = 1;
            }
            else
            {
                middleWidth = (width - 1) / 2;
                middleHeight = (height - 1) / 2;
                safeHeightIndex = 0;
            }

            switch (digit)
            {
                // A 0 is a closed box: bottom and top rows plus both side columns.
                case 0:
                    for (int i = 0; i < width; i++)
                    {
                        newGrid[i, safeHeightIndex] = true;
                        newGrid[i, height - 1] = true;
                    }

                    for (int i = safeHeightIndex; i < height; i++)
                    {
                        newGrid[0, i] = true;
                        newGrid[width - 1, i] = true;
                    }
                    break;

                // A 1 is a single column at middleWidth; width 5 puts it in column 2.
                case 1:
                    for (int i = safeHeightIndex; i < height; i++)
                    {
                        newGrid[middleWidth, i] = true;
                    }
                    break;

                // A 2 has three bars, the left column from the bottom up to the middle, and the
                // right column from the middle to the top.
                case 2:
                    for (int i = 0; i < width; i++)
                    {
                        newGrid[i, safeHeightIndex] = true;
                        newGrid[i, height - 1] = true;
                        newGrid[i, middleHeight] = true;
                    }

                    for (int i = safeHeightIndex; i <= middleHeight; i++)
                    {
                        newGrid[0, i] = true;
                    }


                    for (int i = middleHeight; i < height; i++)
                    {
                        newGrid[width - 1, i] = true;
                    }
                    break;

                case 3:
                    for (int i = 0; i < width; i++)
                    {
                        newGrid[i, safeHeightIndex] = true;
                        newGrid[i, height - 1] = true;
                        newGrid[i, middleHeight] = true;
                    }

                    for (int i = safeHeightIndex; i < height; i++)
                    {
                        newGrid[width - 1, i] = true;
                    }
                    break;

                // A 4 has no top or bottom bar: just the middle bar, the left column in the upper
                // half and the full right column.
                case 4:
                    for (int i = 0; i < width; i++)
                    {
                        newGrid[i, middleHeight] = true;
                    }

                    for (int i = middleHeight; i < height; i++)
                    {
                        newGrid[0, i] = true;
                    }

                    for (int i = safeHeightIndex; i < height; i++)
                    {
                        newGrid[width - 1, i] = true;
                    }
                    break;

                case 5:
                    for (int i = 0; i < width; i++)
                    {
                        newGrid[i, safeHeightIndex] = true;
                        newGrid[i, height - 1] = true;
                        newGrid[i, middleHeight] = true;
                    }

                    for (int i = safeHeightIndex; i <= middleHeight; i++)
                    {
                        newGrid[width - 1, i] = true;
                    }

                    for (int i = middleHeight; i < height; i++)
                    {
                        newGrid[0, i] = true;
                    }
                    break;

                case 6:
                    for (int i = 0; i < width; i++)
                    {
                        newGrid[i, safeHeightIndex] = true;
                        newGrid[i, height - 1] = true;
                        newGrid[i, middleHeight] = true;
                    }

                    for (int i = safeHeightIndex; i < height; i++)
                    {
                        newGrid[0, i] = true;
                    }

                    for (int i = safeHeightIndex; i <= middleHeight; i++)
                    {
                        newGrid[width-1, i] = true;
                    }
                    break;

                // A 7 is only the top row and the full right column.
                case 7:

                    for (int i = 0; i < width; i++)
                    {
                        newGrid[i, height - 1] = true;
                    }

                    for (int i = safeHeightIndex; i < height; i++)
                    {
                        newGrid[width - 1, i] = true;
                    }
                    break;

                case 8:
                    for (int i = 0; i < width; i++)
                    {
                        newGrid[i, safeHeightIndex] = true;
                        newGrid[i, height - 1] = true;
                        newGrid[i, middleHeight] = true;
                    }

                    for (int i = safeHeightIndex; i < height; i++)
                    {
                        newGrid[0, i] = true;
                        newGrid[width-1, i] = true;
                    }
                    break;

                case 9:
                    for (int i = 0; i < width; i++)
                    {
                        newGrid[i, safeHeightIndex] = true;
                        newGrid[i, height - 1] = true;
                        newGrid[i, middleHeight] = true;
                    }

                    for (int i = safeHeightIndex; i < height; i++)
                    {
                        newGrid[width - 1, i] = true;
                    }

                    for (int i = middleHeight; i < height; i++)
                    {
                        newGrid[0, i] = true;
                    }
                    break;

                // GetGrid never reaches this, because it only passes single digits from 0 to 9.
                default:
                    throw new Exception("A digit was not passed to the function");
            }
            return newGrid;
        }



        /// <summary>
        /// Builds a text representation of the grid for debugging.
        /// </summary>
        /// <param name="grid">The bitmap to be printed</param>
        public static void DrawDebugGrid(bool[,] grid)
        {
            string printedGrid = string.Empty;

            // Rows run from the highest y down, so the top of the digit comes first; lit cells
            // become X, unlit cells two spaces, and each row ends with a newline.
            for (int y = grid.GetLength(1) - 1; y >= 0; y--)
            {
                for (int x = 0; x < grid.GetLength(0); x++)
                {
                    if (grid[x, y])
                    {
                        printedGrid += "X";
                    }
                    else
                    {
                        printedGrid += "  ";
                    }
                }
                printedGrid += "\n";
            }
        }
    }
}
