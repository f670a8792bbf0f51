// Stand-in for the Unity engine (not Unity's code): camera, renderers, sprites and sound. Nothing
// is drawn or heard; an AudioSource records the clip and volume it plays.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public int pixelWidth { get { return 800; } }
        public int pixelHeight { get { return 600; } }

        // Orthographic, centred on the camera: the screen is orthographicSize * 2 units high.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unitsPerPixel = orthographicSize * 2f / pixelHeight;
            Vector3 c = transform.position;
            return new Vector3(c.x + (position.x - pixelWidth / 2f) * unitsPerPixel,
                               c.y + (position.y - pixelHeight / 2f) * unitsPerPixel, 0f);
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Sprite : Object { }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool isPlaying;

        public void Play() { isPlaying = true; }
    }
}
