// Stand-in of Master Audio (DarkTonic.MasterAudio): the game only names the namespace, so the component is empty.
namespace DarkTonic.MasterAudio
{
    public class MasterAudio : UnityEngine.MonoBehaviour
    {
    }
}
