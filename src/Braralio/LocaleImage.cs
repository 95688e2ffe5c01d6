using UnityEngine;

namespace Braralio
{
    /// <summary>
    /// Marks an Image whose sprite the overlay loads on each refresh; the key's locale text names the sprite.
    /// </summary>
    public class LocaleImage : MonoBehaviour
    {
        public string key;
    }
}
