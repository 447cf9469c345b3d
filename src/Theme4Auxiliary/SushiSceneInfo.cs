/*
 * Groups the data for one sushi scene: a ChedderStartPosition cell, a sushi cell, an intro sound
 * name and a list of Directions. The values are set once in the constructor, and the list is kept
 * by reference.
 */
using System.Collections.Generic;

namespace Theme4Auxiliary
{
    class SushiSceneInfo
    {
        public SushiSceneInfo(CellPoint chedderStartPosition, CellPoint sushiPosition, string introSound, List<Directions> path)
        {
            SushiPosition = sushiPosition;
            ChedderStartPosition = chedderStartPosition;
            Path = path;
            IntroSound = introSound;
        }

        public string IntroSound { get; private set; }

        public CellPoint SushiPosition { get; private set; }

        public CellPoint ChedderStartPosition { get; private set; }

        public List<Directions> Path { get; private set; }
    }
}
