/*
 * Camera rights as single bits, so VIEW | PTZ combines to 5.
 */
namespace CVServerControlLib
{
    public enum CameraPermission
    {
        VIEW = 1,
        PLAYBACK = 2,
        PTZ = 4,
        EXPORT = 8,
        SNAPSHOT = 16
    }
}
