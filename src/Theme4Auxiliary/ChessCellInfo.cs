/*
 * Pairs a GameObject cell with a flag telling whether that cell is light.
 */
using UnityEngine;

namespace Theme4Auxiliary
{
    class ChessCellInfo
    {
        public ChessCellInfo(GameObject sample, bool light)
        {
            isLight = light;
            cell = sample;
        }

        public GameObject cell;
        public bool isLight;
    }
}
