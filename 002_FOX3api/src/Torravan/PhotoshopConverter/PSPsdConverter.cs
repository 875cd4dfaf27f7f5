/*
 * A Unity component with no members, so it adds no behaviour.
 */
using UnityEngine;

namespace Torravan.PhotoshopConverter{
	public class PSPsdConverter : MonoBehaviour{
	}
}
