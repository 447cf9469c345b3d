using UnityEngine;
using System.Collections.Generic;

// Скрипт даёт указанному игровому объекту появиться или исчезнуть за указанное время, изменяя его альфа-канал цвета
public class alpha_appear_episode : AbstractEpisode {

    // Ссылки
    [SerializeField]
    private GameObject containerObjectToFade;
    // При значении true - объект будет исчезать, при значении false - объект будет становиться видимым
    [SerializeField]
    private bool disappear = false;

    // Текущее прошедшее время
    private float currentTime;
    // Начальный цвет
    private Color startColor;
    // Конечный цвет
    private Color endColor;

    // Длительность анимации
    [SerializeField]
    private float duration = 1.0f;
    // Переменная в шейдере, отвечающая за цвет
    [SerializeField]
    private string shaderColorToFade = "_Color";

    // Рекурсивно обходим все дочерние объекты
    private List<Material> materials = new List<Material>();
    /// <summary>
    /// Caches the material of every renderer in the subtree so each frame only needs to set
    /// colours.
    /// </summary>
    private void walkChild(Transform parentTransform)
    {
        // Reading renderer.material gives this renderer its own material instance, so fading does
        // not change shared assets.
        if (parentTransform.gameObject.renderer != null && parentTransform.gameObject.renderer.material != null)
        {
            materials.Add(parentTransform.gameObject.renderer.material);
        }
        for (int i = 0; i < parentTransform.childCount; i++)
        {
            walkChild(parentTransform.GetChild(i));
        }
    }

    private void updateMaterials(Color color)
    {
        foreach (var material in materials)
        {
            material.SetColor(shaderColorToFade, color);
        }
    }

    // Создаем цвета
    // Создаем список объектов и ищем все дочерние объекты
    void Start () {
        // Activated first so that a hidden container can fade in and its renderers are found.
        containerObjectToFade.SetActive(true);

		if( containerObjectToFade.renderer != null && containerObjectToFade.renderer.material != null){
			startColor = containerObjectToFade.renderer.material.GetColor(shaderColorToFade);
		}
		else{
			startColor = Color.white;
		}
		endColor = startColor;
        // RGB comes from the root material and only alpha is forced, so the fade always runs
        // between fully opaque and fully clear, whatever alpha it started with.
        if (disappear){
            startColor.a = 1;
            endColor.a = 0;
        }
        else{
            startColor.a = 0;
            endColor.a = 1;
        }
		currentTime = 0f;

        walkChild(containerObjectToFade.transform);
		
		// Starting colour is applied at once so nothing shows at full alpha before the first
		// Update.
		updateMaterials(startColor);
    }
	
	void Update () {
		currentTime += Time.deltaTime;
		// With duration 0 or less the fade is skipped and the final state is applied on the first
		// frame.
		if(currentTime < duration){
			Color interpolatedColor = Color.Lerp(startColor, endColor, currentTime / duration);
            updateMaterials(interpolatedColor);
		}
        else{
            updateMaterials(endColor);
            if (disappear)
            {
                // After a fade out the container is deactivated, so it becomes invisible and stops
                // receiving input.
                containerObjectToFade.SetActive(false);
            }
            FinishEpisode();
        }
	}
}
