/*
 * Holds a mutable pair of integer grid indices i and j.
 */
namespace Theme4Auxiliary
{
    public class CellPoint
    {
        public CellPoint(int initI, int initJ)
        {
            i = initI;
            j = initJ;
        }

        public int i, j;
    }
}
