using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

/// <summary>
/// Методы расширения для работы с игровыми объектами.
/// </summary>
public static class GameObjectExtensions
{
    /// <summary>
	/// Получить все экземпляры указанного интерфейса в поведении игрового объекта.
	/// </summary>
	/// <typeparam name="T">Ищущий интерфейс.</typeparam>
	/// <param name="gameObject">Игровой объект, в поведении которого осуществляется поиск.</param>
	/// <returns>Экземпляры искомого интерфейса.</returns>
    public static List<T> GetInterfaces<T>(this GameObject gameObject)
    {
        // T is constrained only at runtime, so a class type is rejected here instead of by the
        // compiler.
        if (!typeof(T).IsInterface)
        {
            throw new UnityException("Указанного интерфейса не существует!");
        }

        // Only MonoBehaviour components are searched; built-in components that implement the
        // interface are not found.
        var componentsInGameObject = gameObject.GetComponents<MonoBehaviour>();
        // Exact interface match via GetInterfaces, which also includes interfaces inherited
        // through base types; the double cast is needed because T has no constraint.
        return componentsInGameObject.Where(a => a.GetType().GetInterfaces().Any(k => k == typeof(T)))
                                     .Select(a => (T)(object)a).ToList();
    }

    /// <summary>
    /// Searches this object and its children, including only active ones, as
    /// GetComponentsInChildren does by default.
    /// </summary>
    public static List<T> GetInterfacesInChildren<T>(this GameObject gameObject)
    {
        if (!typeof(T).IsInterface)
        {
            throw new UnityException("Specified type is not an interface!");
        }

        // Inactive children are skipped because the includeInactive overload is not used.
        var componentsInGameObject = gameObject.GetComponentsInChildren<MonoBehaviour>();
        return componentsInGameObject.Where(a => a.GetType().GetInterfaces().Any(k => k == typeof(T))).Select(a => (T)(object)a).ToList();
    }
    
    /// <summary>
    /// Получить единственный экземпляр указанного интерфейса в поведении игрового объекта.
    /// </summary>
    /// <typeparam name="T">Ищущий интерфейс.</typeparam>
    /// <param name="gameObject">Игровой объект, в поведении которого осуществляется поиск.</param>
    /// <returns>Единственный экземпляр искомого интерфейса.</returns>
    public static T GetInterface<T>(this GameObject gameObject)
    {
	    if (!typeof(T).IsInterface)
	    {
		    throw new UnityException("Указанного интерфейса не существует!");
	    }

		// Returns null (default) when no component implements T; callers must check.
		return gameObject.GetInterfaces<T>().FirstOrDefault();
    }

    /// <summary>
    /// Удалить указанный компонент у игрового объекта.
    /// </summary>
    /// <typeparam name="T">Компонент.</typeparam>
    /// <param name="gameObject">Игровой объект.</param>
    public static void DestroyComponent<T>(this GameObject gameObject) where T : Component
    {
        T component = gameObject.GetComponent<T>();
        // Destroy is deferred to the end of the frame, so the component is still present for the
        // rest of this frame.
        UnityEngine.Object.Destroy(component);
    }

    /// <summary>
	/// Удалить все компоненты указанного типа у игрового объекта.
	/// </summary>
	/// <typeparam name="T">Тип компонента.</typeparam>
	/// <param name="gameObject">Игровой объект.</param>
    public static void DestroyComponents<T>(this GameObject gameObject) where T : Component
    {
        // Every matching component on this object only, not children.
        foreach (var component in gameObject.GetComponents<T>())
        {
            UnityEngine.Object.Destroy(component);
        }
    }

    /// <summary>
    /// Удалить все компоненты указанного типа у игрового объекта и его потомков.
    /// </summary>
    /// <typeparam name="T">Тип компонента.</typeparam>
    /// <param name="gameObject">Игровой объект.</param>
    public static void DestroyComponentsInChildren<T>(this GameObject gameObject) where T : Component
    {
        // Only active descendants are included, plus the object itself.
        foreach (var component in gameObject.GetComponentsInChildren<T>())
        {
            UnityEngine.Object.Destroy(component);
        }
    }

    /// <summary>
	/// Получить объект параметров обертки объекта у игрового объекта.
	/// </summary>
	/// <param name="gameObject">Игровой объект.</param>
	/// <returns>Объект параметров обертки объекта.</returns>
    public static Bounds GetRendererBounds(this GameObject gameObject)
    {
        // Includes renderers on active children only.
        var renderers = gameObject.GetComponentsInChildren<Renderer>();
        // With no renderer there are no bounds to start from, so this throws instead of returning
        // an empty box.
        if (renderers.Length == 0)
        {
            throw new UnityException("there is no renderers in " + gameObject.name);
        }
        // Starts from the first renderer instead of a zero box, so the origin is not pulled into
        // the union.
        var bounds = renderers[0].bounds;
        foreach (var renderer in renderers)
        {
            bounds.Encapsulate(renderer.bounds);
        }
        return bounds;
    }

    /// <summary>
    /// Получить объект параметров обертки объекта у игрового объекта включая его неактивных потомков.
    /// </summary>
    /// <param name="gameObject">Игровой объект.</param>
    /// <returns>Объект параметров обертки объекта.</returns>
    public static Bounds GetRendererBoundsIncludeInactive(this GameObject gameObject)
    {
        // Passing true also collects renderers on inactive children.
        var renderers = gameObject.GetComponentsInChildren<Renderer>(true);
        if (renderers.Length == 0)
        {
            throw new UnityException("there is no renderers in " + gameObject.name);
        }
        var bounds = renderers[0].bounds;
        foreach (var renderer in renderers)
        {
            bounds.Encapsulate(renderer.bounds);
        }
        return bounds;
    }

    /// <summary>
	/// Добавить указанный компонент у игрового объекта при его отсутствии.
	/// </summary>
	/// <typeparam name="T">Тип компонента.</typeparam>
	/// <param name="gameObject">Игровой объект.</param>
	/// <returns>Добавленный компонент.</returns>
    public static T AddComponentIfAbsent<T>(this GameObject gameObject) where T : Component
    {
        // Uses GetComponent, so an existing component is returned as is and never duplicated.
        var component = gameObject.GetComponent<T>();
        if (component == null)
        {
            component = gameObject.AddComponent<T>();
        }
        return component;
    }

    /// <summary>
	/// Установить игровому объекту нового родителя с сохранением его локальных координат.
	/// </summary>
	/// <param name="gameObject">Игровой объект.</param>
	/// <param name="newParent">Новый родитель для игрового объекта.</param>
    public static void SetParentSavingLocalTransform(this GameObject gameObject, GameObject newParent)
    {
        var trans = gameObject.transform;
        var localPosition = trans.localPosition;
        var localRotation = trans.localRotation;
        var localScale = trans.localScale;

        // Setting parent keeps the world transform and changes the local values, so they are
        // restored below.
        trans.parent = newParent.transform;
        trans.localPosition = localPosition;
        trans.localRotation = localRotation;
        trans.localScale = localScale;
    }

    /// <summary>
    /// Changes only the local X; the local Y and Z are kept.
    /// </summary>
    public static void SetLocalX(this GameObject gameObject, float x)
    {
        var localPos = gameObject.transform.localPosition;
        gameObject.transform.localPosition = new Vector3(x, localPos.y, localPos.z);
    }

	/// <summary>
	/// Установить координату X преобразованию объекта.
	/// </summary>
	/// <param name="transform">Преобразование объекта.</param>
	/// <param name="x">Координата X.</param>
    public static void SetX(this Transform transform, float x)
    {
        // Sets the world X, unlike SetLocalX; the world Y and Z are kept.
        transform.position = new Vector3(x, transform.position.y, transform.position.z);
    }

    /// <summary>
    /// World-space X, delegated to the Transform overload.
    /// </summary>
    public static void SetX(this GameObject gameObject, float x)
    {
        gameObject.transform.SetX(x);
    }
}
