/*
 * A MonoBehaviour component type that declares no members of its own.
 */
using UnityEngine;

namespace Torravan.PhotoshopConverter
{
    public class PSPsdConverter : MonoBehaviour
    {
            
        
        
    }
}
