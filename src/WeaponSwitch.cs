using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The weapon slots on the level's interface. weapon holds the weapon id of each slot of the
/// current loadout and weaponIndex the selected slot; a timed weapon counts its weaponTime down.
/// </summary>
public class WeaponSwitch : MonoBehaviour
{
    public static WeaponSwitch Instance;

    [System.Serializable]
    public class LoadoutEntry
    {
        public GameObject slot;
        public Image timer;
        public float weaponTime;
    }

    public int[] weapon;
    public int weaponIndex;
    public LoadoutEntry[] weaponLoadout;

    Animator animator;

    void Awake()
    {
        Instance = this;
        animator = GetComponent<Animator>();
    }

    /// <summary>
    /// Shows a slot for each weapon of the loadout and hides the rest.
    /// </summary>
    public void reinitializeWeaponLoadout()
    {
        for (int i = 0; i < weaponLoadout.Length; i++)
        {
            weaponLoadout[i].slot.SetActive(i < weapon.Length);
        }
    }

    /// <summary>
    /// Plays the switch animation onto the selected slot.
    /// </summary>
    public void Animate()
    {
        animator.Play("Switch" + weaponIndex);
    }

    public void checkStatus(int index)
    {
        StartCoroutine(countDown(index));
    }

    /// <summary>
    /// Counts the slot's weaponTime down to 0, its timer image showing the share left.
    /// </summary>
    IEnumerator countDown(int index)
    {
        LoadoutEntry entry = weaponLoadout[index];
        float total = entry.weaponTime;
        while (entry.weaponTime > 0f)
        {
            entry.timer.fillAmount = entry.weaponTime / total;
            yield return null;
            entry.weaponTime -= Time.deltaTime;
        }
        entry.weaponTime = 0f;
        entry.timer.fillAmount = 0f;
    }
}
