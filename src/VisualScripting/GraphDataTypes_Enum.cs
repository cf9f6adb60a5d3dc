using UnityEngine;

namespace VisualScripting
{
}
