// Stand-in for Rewired's Controller (the package is not here): an input device, never pressed here.
namespace Rewired
{
    public abstract partial class Controller
    {
        protected Controller(int id, string name, ControllerType type)
        {
            this.id = id;
            this.name = name;
            this.type = type;
        }

        public int id { get; private set; }

        public string name { get; private set; }

        public ControllerType type { get; private set; }

        public bool enabled { get; set; } = true;
    }
}
