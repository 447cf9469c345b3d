/*
 * This holds the zoom settings for one comics picture: a target point, a duration and a camera
 * size increment. ValidateZoomSettings throws UnityException on the first setting that is out of
 * range.
 */
using UnityEngine;

public class comics_picture_zoom_settings : MonoBehaviour
{
    public Vector2 pointOnPictureForZoom;
    public float zoomDuration;
    public float incrementOfCameraSizeForZoom;

    public void ValidateZoomSettings(Renderer pictureRenderer)
    {
        // This checks the renderer of this component's own game object. The pictureRenderer
        // argument is used only in the point check below.
        if (renderer == null)
        {
            throw new UnityException("У игрового объекта изображения на странице комикса отсутствует компонент Renderer!");
        }
        if (incrementOfCameraSizeForZoom <= 0)
        {
            throw new UnityException("Некорректно задано приращение размера камеры для увеличения изображения!");
        }
        // A duration of 0 is accepted; only negative values throw.
        if (zoomDuration < 0)
        {
            throw new UnityException("Некорректно задана длительность увеличения изображения в указанной точке!");
        }
        // Each coordinate must lie from 0 to the renderer's bounds size on that axis, inclusive.
        // For a 4 by 3 picture, (4, 3) passes and (4.1, 0) throws.
        if (pointOnPictureForZoom.x < 0 || pointOnPictureForZoom.y < 0 ||
            pointOnPictureForZoom.x > pictureRenderer.bounds.size.x || pointOnPictureForZoom.y > pictureRenderer.bounds.size.y)
        {
            throw new UnityException("Некорректно задана точка для увеличения изображения на странице комикса!");
        }
    }
}
