/*
 * Camera depth values; a camera with a higher depth draws on top.
 */
using UnityEngine;

public class CameraDef {

    public enum Depth
    {
        UIRootCameraBG = 0,
        UIRootCamera = 10,
        Transition3D = 20,
    }
}
