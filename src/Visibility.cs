/*
 * Computes field of view for one octant of a grid around an origin, using shadowcasting done row
 * by row. Each row keeps pairs of slopes that bound the still-lit wedges. For each pair, the
 * columns between the slopes are reported through markVisible, and walls at the wedge edges narrow
 * it. Changes between blocked and open cells inside a wedge split it into new pairs for the next
 * row. Coordinates are doubled so that cell edges at half steps stay integers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//Based on: http://www.roguebasin.com/index.php/FOV_using_recursive_shadowcasting_%E2%80%93_improved

public static class Visibility
{
    /// <summary>
    /// Each entry is the pair of unit steps for one octant. Index 0 moves one row outward from the
    /// origin, and index 1 moves one column along that row.
    /// </summary>
    private static readonly Vector2Int[][] _bases =
    {
        new [] { new Vector2Int( 1, 0), new Vector2Int(0,  1) },
        new [] { new Vector2Int( 1, 0), new Vector2Int(0, -1) },
        new [] { new Vector2Int(-1, 0), new Vector2Int(0, -1) },
        new [] { new Vector2Int(-1, 0), new Vector2Int(0,  1) },
        new [] { new Vector2Int(0,  1), new Vector2Int(-1, 0) },
        new [] { new Vector2Int(0,  1), new Vector2Int(1,  0) },
        new [] { new Vector2Int(0, -1), new Vector2Int(1,  0) },
        new [] { new Vector2Int(0, -1), new Vector2Int(-1, 0) },
    };
    
    private static int Dot(this Vector2Int a, Vector2Int b)
    {
        return a.x * b.x + a.y * b.y;
    }

    /// <summary>
    /// With positive x components, a positive result means b's slope y/x is steeper than a's, which
    /// is how the slope vectors are compared below.
    /// </summary>
    private static int Cross(this Vector2Int a, Vector2Int b)
    {
        return a.x * b.y - a.y * b.x;
    }
    
    public static void MarkVisbleInRadius(Vector2Int origin, int radius, int octant, 
        Func<Vector2Int, bool> isVisibilityBlockedOn,
        Action<Vector2Int> markVisible)
    {
        // octant must be 0 to 7, or indexing _bases throws.
        var baseColumnUnit = _bases[octant][1];
        var baseRowUnit = _bases[octant][0];

        // Two row buffers are used in turn. Each Vector2Int is a slope y/x, with x a doubled row
        // coordinate. The seed pair (1,0),(1,1) spans slopes 0 to 1, the whole octant.
        var rows = new List<List<Vector2Int>>
        {
            new List<Vector2Int>() { new (1, 0), new (1, 1) },
            new List<Vector2Int>(),
        };

        // Cells with squared distance up to radius squared count as in range, which is why the
        // strict less-than below compares against radiusSq + 1.
        var radiusSq = radius * radius;
        var yMax = radius;
        var xMax = radius;

        var baseRow = origin;

        // r walks rows outward from the origin row. x is that row's doubled coordinate, so x-1 and
        // x+1 are its near and far edges.
        for (var r = 0; r <= yMax; r++)
        {
            var x = r * 2;
            // r & 1 swaps the buffers: slopes written into curRow this row become prevRow on the
            // next, and curRow is cleared before reuse.
            var prevRow = rows[r & 1];
            var curRow = rows[(r + 1) & 1];
            curRow.Clear();
            
            // Entries are read in consecutive left/right pairs, so an unpaired last entry is
            // skipped.
            for (var p = 0; p < prevRow.Count - 1; p += 2)
            {
                var left = prevRow[p];
                var right = prevRow[p + 1];
                
                // Basically to find the x! but since i want to preserve precision 
                // im multiplying x with (y/x)'s denumerator
                // (x - 1/2) * y/x
                var leftYTimesXLeftMinusHalf = (x - 1) * left.y / left.x;
                // (x + 1/2) * y/x
                var leftYTimesXLeftPlusHalf = (x + 1) * left.y / left.x;

                // (x - 1/2) * y/x
                var rightYTimesXLeftMinusHalf = (x - 1) * right.y / right.x;
                // (x + 1/2) * y/x
                var rightYTimesXLeftPlusHalf = (x + 1) * right.y / right.x;
                
                // >xleft  = x i currently think about
                // round it up - x + 1/2 roudned up
                var xLeftCo = leftYTimesXLeftPlusHalf + 1;

                // The products above are doubled columns where each slope crosses this row's
                // edges, truncated by integer division. Adding 1 and halving turns them into cell
                // indices, and these Cross checks nudge the result when the truncated point lands
                // on the wrong side of the slope. Example: at r=0 both ends come out 0, so only
                // the origin is reported. At r=1 (x=2) with slopes (1,0) and (1,1), left gives
                // (0+1)/2=0 and right gives (1+1)/2=1, so columns 0 and 1 are scanned.
                if (Cross(left, new (x, leftYTimesXLeftPlusHalf)) < 0)
                {
                    ++xLeftCo;
                }
                
                xLeftCo /= 2;

                // >xright  = x i currently think about
                var xRightCo = rightYTimesXLeftMinusHalf + 1;

                if (Cross(right, new (x, rightYTimesXLeftMinusHalf + 1)) > 0)
                {
                    --xRightCo;
                }

                xRightCo /= 2;
            
                // >xleft   <-- calculated above
                // >xright  <-- calculated above
                
                // leftYTimesXLeftMinusHalf / leftYTimesXLeftPlusHalf represent we are currently looking at y ((x(+/-)1/2) * y/x)
                var targetLeft = baseRow + baseColumnUnit * xLeftCo;
            
                var y = xLeftCo;
                // Columns are clamped to radius, and the squared-distance test then trims the
                // square to a disc.
                var xxx = Math.Min(xRightCo, xMax);
                
                for (; y <= xxx; ++y)
                {
                    if ((origin - targetLeft).sqrMagnitude < radiusSq + 1)
                    {
                        markVisible.Invoke(targetLeft);
                    }

                    targetLeft += baseColumnUnit;
                }

                var newBottomLeft = new Vector2Int();
                
                // xleft = cell in question
                // xleft (2nd) = x where we leave the earlier row
                // lets look at it from another perspective
                // at the right val of the row of xLeft we can immediately hit the wall or not
                // (and in line of sight) hit the wall
                
                // newBottomLeft is the left of the cell that we are in question
                // if its not a wall and we are still continuing ur job
                
                
                var xLeftCoMinus = (leftYTimesXLeftMinusHalf + 1) / 2;
                var xLeftCoPlus = (leftYTimesXLeftPlusHalf + 1) / 2;
                
                // If the cell where the left slope enters or leaves this row is blocked, the
                // wedge's left edge moves. Blocked cells from there onward are reported as
                // visible, since they are the walls being seen, until the first open cell.
                if (isVisibilityBlockedOn.Invoke(baseRow + baseColumnUnit * xLeftCoMinus) ||
                    isVisibilityBlockedOn.Invoke(baseRow + baseColumnUnit * xLeftCoPlus))
                {
                    var xLeftIdx = xLeftCoPlus;
                    var xLeftEnd = Math.Min((rightYTimesXLeftMinusHalf + 1) / 2, xMax);
                    var xLeftTmp = baseRow + baseColumnUnit * xLeftIdx;
                    
                    // .       = xLeftFirstCheck.x * baseColumn + 1
                    // .|      = base + basecolum
                    // .||     = base+2*base
                    
                    for (; xLeftIdx * 2 <= xLeftEnd * 2; ++xLeftIdx, xLeftTmp += baseColumnUnit)
                    {
                        if (!isVisibilityBlockedOn.Invoke(xLeftTmp))
                        {
                            break;
                        }

                        markVisible.Invoke(xLeftTmp);
                    }
                    
                    // The new left slope passes through the near-left corner of the first open
                    // cell (doubled row x-1, column 2*idx-1). The left products are recomputed
                    // from it for the scan below.
                    newBottomLeft = new Vector2Int(x - 1, xLeftIdx * 2 - 1);
                    
                    leftYTimesXLeftMinusHalf = (x - 1) * newBottomLeft.y / newBottomLeft.x;
                    leftYTimesXLeftPlusHalf = (x + 1) * newBottomLeft.y / newBottomLeft.x;
                }
                else
                {
                    // nothing is blocked
                    newBottomLeft = left;
                }
                
                var newBottomRight = new Vector2Int();

                var xRightCoMinus = (rightYTimesXLeftMinusHalf + 1) / 2;
                var xRightCoPlus = (rightYTimesXLeftPlusHalf + 1) / 2;

                // This mirrors the left edge, walking down from the right end toward the left end.
                if (isVisibilityBlockedOn.Invoke(baseRow + baseColumnUnit * xRightCoMinus) ||
                    isVisibilityBlockedOn.Invoke(baseRow + baseColumnUnit * xRightCoPlus))
                {
                    //we want to start from top looking at walls
                    var xRightCoIdx = Math.Min((rightYTimesXLeftMinusHalf + 1) / 2, xMax);
                    var xRightEnd = (leftYTimesXLeftPlusHalf + 1) / 2;
                    var xRightCoTmp = baseRow + baseColumnUnit * xRightCoIdx;

                    for (; xRightCoIdx * 2 >= xRightEnd * 2; --xRightCoIdx, xRightCoTmp -= baseColumnUnit)
                    {
                        if (!isVisibilityBlockedOn.Invoke(xRightCoTmp))
                        {
                            break;
                        }

                        markVisible.Invoke(xRightCoTmp);
                    }

                    // The new right slope passes through the far-right corner of the last open
                    // cell (doubled row x+1, column 2*idx+1).
                    newBottomRight = new Vector2Int(x + 1, xRightCoIdx * 2 + 1);
                    
                    rightYTimesXLeftMinusHalf = (x - 1) * newBottomRight.y / newBottomRight.x;
                    rightYTimesXLeftPlusHalf = (x + 1) * newBottomRight.y / newBottomRight.x;
                }
                else
                {
                    newBottomRight = right;
                }

                // A non-positive cross means the narrowed left slope is not below the right one.
                // The wedge is then closed and adds nothing to the next row.
                if (newBottomLeft.Cross(newBottomRight) <= 0)
                {
                    continue;
                }
                
                // .      |-----| added to "rows"
                // .|
                // .||
                
                curRow.Add(newBottomLeft);

                // This scans the wedge's cells in doubled column steps and records a slope
                // wherever the blocked state changes.
                var curXLeftMinus = (leftYTimesXLeftPlusHalf + 1) / 2;
                var curXRightPlus = Math.Min((rightYTimesXLeftMinusHalf + 1) / 2, xMax);

                var yTmp = baseRow + baseColumnUnit * curXLeftMinus;
                var isVisibleOn = isVisibilityBlockedOn.Invoke(yTmp);

                for (var j = curXLeftMinus * 2; j <= curXRightPlus * 2; j += 2)
                {
                    var isVisibleNow = isVisibilityBlockedOn.Invoke(yTmp);

                    if (isVisibleOn != isVisibleNow)
                    {
                        // An open cell after a blocked one starts a wedge at its near-left corner
                        // (x-1, j-1). A blocked cell after an open one ends the wedge at its
                        // far-left corner (x+1, j-1).
                        curRow.Add(!isVisibleNow ? new Vector2Int(x - 1, j - 1) : new Vector2Int(x + 1, j - 1));
                    }

                    isVisibleOn = isVisibleNow;
                    yTmp += baseColumnUnit;
                }
                
                curRow.Add(newBottomRight);
            }

            // Moves the row origin one step outward for the next r.
            baseRow += baseRowUnit;
        }
    }
}
