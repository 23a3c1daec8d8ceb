// Stand-in for Camera Filter Pack: camera image effects reduced to the settings the game reads and
// writes. Nothing is drawn; the values are only held.
using UnityEngine;

public class CameraFilterPack_Noise_TV : MonoBehaviour
{
}

public class CameraFilterPack_FX_Glitch1 : MonoBehaviour
{
}

public class CameraFilterPack_Drawing_Paper : MonoBehaviour
{
    public float Speed_Animation;
    public float Fade_With_Original;
}

public class CameraFilterPack_Glow_Glow : MonoBehaviour
{
    public float Intensity;
}

public class CameraFilterPack_Color_Contrast : MonoBehaviour
{
    public float Contrast;
    // Shared by every contrast filter.
    public static float ChangeContrast;
}
