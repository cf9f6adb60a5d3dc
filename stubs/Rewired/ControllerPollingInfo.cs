// Stand-in for Rewired's ControllerPollingInfo (the package is not here): one element found pressed by a poll.
namespace Rewired
{
    public partial struct ControllerPollingInfo
    {
        public bool success { get; set; }
        public int playerId { get; set; }
        public int controllerId { get; set; }
        public string controllerName { get; set; }
        public ControllerType controllerType { get; set; }
        public int elementIdentifierId { get; set; }
        public string elementIdentifierName { get; set; }
        public Pole axisPole { get; set; }
    }
}
