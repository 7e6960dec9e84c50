using UnityEngine;
using UnityEngine.SceneManagement;

public class Level10Trigger : MonoBehaviour
{

    public Level10Control Level10Control;
    public Level13Control Level13Control;

    public int triggerId;

    public bool triggerActivated;

    public GameObject[] obj2Activate;
    // Start is called before the first frame update
    void Start()
    {
        // Resolves the Level10Control component on the object already assigned to this field; Level
        // 13's triggers have Level13Control assigned instead.
        if (Level10Control) Level10Control = Level10Control.GetComponent<Level10Control>();
    }
    private void OnTriggerEnter(Collider other) {
        // Fires only once, and only for an object tagged QQKitty. Later entries are ignored.
        if(!triggerActivated && other.gameObject.CompareTag("QQKitty")){
            triggerActivated = true;
            if (Level10Control) Level10Control.activateTrigger(triggerId);
            else Level13Control.activateTrigger(triggerId);
            for(int i = 0; i < obj2Activate.Length; i++){
                obj2Activate[i].SetActive(true);
            } 
        }
    }
}
