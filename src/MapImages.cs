/*
 * Holds one inspector-assigned sprite per map, reachable through the first instance's static
 * Instance.
 */
using UnityEngine;

public class MapImages : MonoBehaviour {

    public static MapImages Instance;

    public Sprite carnage;
    public Sprite villa;
    public Sprite apocalypse;
    public Sprite theater;
    public Sprite company;
    public Sprite faller;

    void Awake (){
		if(Instance == null){
			Instance = this;
		}
	}

}
