/*
 * Data model that TasksMain.LoadTask fills from TaskMain.txt. A task holds the word keys, its
 * tiles and named task types. Each type keeps sentence collections keyed by kind, such as "ASK",
 * "ANS-OK" and "ANS-ERR". Each tile holds its side name, image name, optional numeric Value and
 * one word per key.
 */
using EvtaDor.Others;

namespace AppThis.Tasks
{
    internal class ItemTask
    {
        public string[]? WordsConst { get; set; }
        public Dictionary<string, ItemType> Tasks = new();
        public RandomCollection<ItemTile> Tiles { get; set; } = new(true);

    }

    public class ItemType
    {
        public string Name { get; set; } = string.Empty;
        public string Desc { get; set; } = string.Empty;
        public Dictionary<string, RandomCollection<string>> Sentences = new();

    }
    public class ItemTile
    {
        public string IdentSide { get; set; } = string.Empty;
        public string IdentPic { get; set; } = string.Empty;
        public string? Value { get; set; }
        public Dictionary<string, string> Words { get; set; } = new();

    }
}
