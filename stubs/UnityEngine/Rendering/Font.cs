// Stand-in for UnityEngine's Font: a blank placeholder asset (the engine is not here).
namespace UnityEngine
{
    public sealed partial class Font : Object
    {
        public Font()
        {
        }

        public Font(string name)
        {
            this.name = name;
        }
    }
}
