using UnityEngine;


/// <summary>
/// Данный эпизод перемещает камеру на указанное смещение.
/// </summary>
public class move_camera_episode : AbstractEpisode
{
    /// <summary>
    /// Смещение камеры с точки основного положения, увеличивая значения этого параметра можно управлять скоростью движения камеры.
    /// </summary>
    [SerializeField] Vector3 mainCameraOffset;

    /// <summary>
    /// Перемещаем камеру, нужно чтобы этот объект был прикреплен к основной камере, либо он должен воспроизводиться один раз, пока сцена не изменилась.
    /// </summary>
    void Start()
    {
        // The offset is added to the current position, so running the episode again moves the
        // camera further.
        Camera.main.transform.position += mainCameraOffset;
        FinishEpisode();
    }
}
