using System;
using UnityEngine.Events;

// Provides an event for emission changed.
[Serializable]
public class EmissionChangedEvent : UnityEvent<float>
{

} // End of EmissionChangedEvent
