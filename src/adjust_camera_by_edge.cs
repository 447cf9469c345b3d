/*
 * Moves the main camera once at start so it lines up with one edge, or the center, of a given
 * object's renderer bounds, then finishes the episode in that same frame. LEFT and RIGHT change
 * only x, UP and DOWN only y, and CENTER both, while z is kept in every case.
 */
using UnityEngine;

// Скрипт выравнивает основную камеру по указанному краю (или по центру) заданного игрового объекта
public class adjust_camera_by_edge : AbstractEpisode {
	
	// Край, по которому выравнивается камера
	public enum EdgeDirection{
		CENTER = 0,
		LEFT,
		RIGHT,
		UP,
		DOWN
	}
		
	// Ссылки
	[SerializeField]
	private EdgeDirection edge;
	[SerializeField]
	private GameObject adjusterObject;
	
	// Регулировка камеры
	void Start () {
		if( edge == EdgeDirection.LEFT){
			// The object's left bound is its x minus half its bounds width, and adding half of
			// getCameraWidth() moves the camera that far inside it; for example, object x 0, width
			// 10 and camera width 4 give camera x -3.
			Camera.main.transform.position = new Vector3( adjusterObject.transform.position.x - adjusterObject.renderer.bounds.size.x*0.5f + camera_utils.getCameraWidth()*0.5f, Camera.main.transform.position.y, Camera.main.transform.position.z );
		}else{ 
			if(edge == EdgeDirection.RIGHT){
				Camera.main.transform.position = new Vector3( adjusterObject.transform.position.x + adjusterObject.renderer.bounds.size.x*0.5f - camera_utils.getCameraWidth()*0.5f, Camera.main.transform.position.y, Camera.main.transform.position.z );
			}else{
				if(edge == EdgeDirection.UP){
					// orthographicSize is half the view height, so this puts the top of the view
					// on the object's top bound.
					Camera.main.transform.position = new Vector3( Camera.main.transform.position.x, adjusterObject.transform.position.y + adjusterObject.renderer.bounds.size.y*0.5f - Camera.main.orthographicSize, Camera.main.transform.position.z );
				}else{
					if(edge == EdgeDirection.DOWN){
						Camera.main.transform.position = new Vector3( Camera.main.transform.position.x, adjusterObject.transform.position.y - adjusterObject.renderer.bounds.size.y*0.5f + Camera.main.orthographicSize, Camera.main.transform.position.z );
					}else{
						if(edge == EdgeDirection.CENTER){
							Camera.main.transform.position = new Vector3( adjusterObject.transform.position.x , adjusterObject.transform.position.y, Camera.main.transform.position.z );
						}
					}
				}
			}
		}
        
        FinishEpisode();
	}
}
