/*
 * Holds helpers for tile identifiers, for filling sentence templates and for finding tile images.
 * Templates name placeholders by the task's word keys, and each one is replaced with the matching
 * word of a tile.
 */
using AppThis.Global;
using GamesCube;
using System;
using System.Linq;

namespace AppThis.Tasks
{
    internal class TasksUtils
    {
        /// <summary>
        /// "TOP cat" gives "TOP", and a string with no space is returned whole.
        /// </summary>
        public static string GetTileIdentBase(string ident)
        {
            int pos = ident.IndexOf(" ");
            if (pos >= 0)
            {
                return ident.Substring(0, pos);
            }
            else
            {
                return ident;
            }
        }
        /// <summary>
        /// The suffixed forms "-ERR" and "-OK" are replaced before the bare key; otherwise, with a
        /// key NAME, "NAME-OK" would turn into the word followed by "-OK". A key missing from a
        /// tile's Words throws KeyNotFoundException.
        /// </summary>
        public static string ReplaceWordsTaskAB(ItemTask itemGame, string text, ItemTile tileTarget, string? tileIdentErr = null)
        {
            ItemTile? tileErr = null;
            if (tileIdentErr != null) tileErr = itemGame.Tiles.Source!.FirstOrDefault(item => item.IdentSide == tileIdentErr);
            foreach (string itemOne in itemGame.WordsConst!)
            {
                if (tileErr != null) text = text.Replace(itemOne + "-ERR", tileErr.Words[itemOne]);
                text = text.Replace(itemOne + "-OK", tileTarget.Words[itemOne]);
                text = text.Replace(itemOne, tileTarget.Words[itemOne]);
            }
            return text;
        }
        /// <summary>
        /// "-FIRST" and the bare key take the first tile's word, and "-SECOND" takes the second
        /// tile's word; a null tile leaves its placeholders as they are.
        /// </summary>
        public static string ReplaceWordsTaskC(ItemTask itemGame, string text, ItemTile? tileNumFirst = null, ItemTile? tileNumSecond = null)
        {
            foreach (string itemOne in itemGame.WordsConst!)
            {
                if (tileNumFirst != null) text = text.Replace(itemOne + "-FIRST", tileNumFirst.Words[itemOne]);
                if (tileNumSecond != null) text = text.Replace(itemOne + "-SECOND", tileNumSecond.Words[itemOne]);
                if (tileNumFirst != null) text = text.Replace(itemOne, tileNumFirst.Words[itemOne]);
            }
            return text;
        }

        /// <summary>
        /// Returns the first file whose name starts with ident and ends in ".png", or null if there
        /// is none.
        /// </summary>
        public static string? GetFirstImageWithIdent(string gameDir, string ident)
        {
            string[] files = Directory.GetFiles(gameDir, ident + "*.png");
            if (files == null || files.Length == 0) return null;
            return files[0];
        }
    }
}
