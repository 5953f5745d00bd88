// Stand-in for CinemaDirector's CutsceneItemAttribute and CutsceneItemGenre (the menu category, label and
// kinds of a cutscene item class).
using System;

namespace CinemaDirector
{
    public enum CutsceneItemGenre
    {
        GlobalItem,
        ActorItem,
        MecanimItem
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public class CutsceneItemAttribute : Attribute
    {
        public string Category { get; private set; }
        public string Label { get; private set; }
        public CutsceneItemGenre[] Genres { get; private set; }

        public CutsceneItemAttribute(string category, string label, params CutsceneItemGenre[] genres)
        {
            Category = category;
            Label = label;
            Genres = genres;
        }
    }
}
