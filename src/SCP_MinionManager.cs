/*
 * Keeps the roster of the player's minions, turns corpses into pooled minions and drives group
 * orders from mouse input. LateUpdate turns the cursor into a world position with z set to 0.
 * Update reads that position on the next frame to send move orders and to feed the drag selector.
 * Spawn pulls a minion from the pool that matches its type, sends the corpse back to the corpse
 * pool and refreshes the UI indicators. RemoveMinion drops a minion from both lists and refreshes
 * the same indicators. Indicator slots and teleport points are matched to allMinions by index.
 */
using System.Collections.Generic;
using UnityEngine;

public class SCP_MinionManager : MonoBehaviour
{
    #region References
    [Header("Manager Settings")]
    [SerializeField] private SCP_AI_Manager AI_Manager;
    [SerializeField] private SCP_ParticleEffects_Pool vfx_Pool;
    [SerializeField] private Camera playerCamera;

    [SerializeField, Space(10)] private Transform[] spawnPos;
    [SerializeField, Space(10)] private SCP_MinionSelector selector;
    #endregion

    #region Variables
    [Header("Controls")]
    [SerializeField] private KeyCode minionControl = KeyCode.Mouse1;

    [Header("Minion Settings")]
    public List<SCP_AI_Base> allMinions = new List<SCP_AI_Base>();
    public int maxMinions = 6;

    /// <summary>
    /// TeleportAllMinions sends allMinions[i] to entry i, so this array needs at least as many
    /// entries as there can be minions.
    /// </summary>
    [SerializeField, Space(10)] private Transform[] minion_Teleport_Positions = new Transform[6];
    public List<SCP_AI_Base> selectedMinions = new List<SCP_AI_Base>();

    [Header("UI Settings")]
    [SerializeField] private SCP_MinionIndicator[] allIndicators = new SCP_MinionIndicator[6];

    [Header("VFX Settings")]
    [SerializeField] ParticleSystem myParticles;

    /// <summary>
    /// This is written in LateUpdate, so the value Update reads was computed at the end of the
    /// previous frame.
    /// </summary>
    public Vector3 mousePos { get; private set; }
    #endregion


    void Start()
    {
        CheckMinions();
    }
    void Update()
    {
        if(Input.GetKeyDown(minionControl))
        {
            MoveMinions();
        }

        // On the first held frame the selector is turned on and its start corner is pinned at the
        // cursor. Later frames only move the far corner. The selector turns itself off when the
        // button is released.
        if(Input.GetKey(KeyCode.Mouse0))
        {
            if(!selector.gameObject.activeInHierarchy)
            {
                selector.gameObject.SetActive(true);
                selector.Startpos = mousePos;
            }
            selector.currentMousePos = mousePos;
        }

        if(Input.GetKeyDown(KeyCode.Mouse2)) DeselectAllMinions();
    }
    private void LateUpdate()
    {
        // Z is forced to 0 so the point lies on the 2D gameplay plane, whatever the camera depth
        // is.
        mousePos = new Vector3(playerCamera.ScreenToWorldPoint(Input.mousePosition).x, playerCamera.ScreenToWorldPoint(Input.mousePosition).y, 0);   
    }
    private void MoveMinions()
    {
        for (int i = 0; i < selectedMinions.Count; i++)
        {
            selectedMinions[i].GoToOverride(mousePos);
        }

        myParticles.transform.position = mousePos;
        myParticles.Play();
    }
    public void Spawn(GameObject corpse, AI_Types type, Vector3 position)
    {
        // The cap is checked before any pool is pulled, so with a full roster the corpse is left
        // where it is.
        if (allMinions.Count >= maxMinions)
            return;


        ParticleSystem vfx = vfx_Pool.Pull();
        vfx.transform.position = position;
        vfx.Play();

        SCP_AI_Base spawned = null;

        switch(type)
        {
            case AI_Types.type_Spear:
                spawned = AI_Manager.minionSpearPool.Pull();
                break;
            case AI_Types.type_Blowdart:
                spawned = AI_Manager.minionBlowDartPool.Pull();
                break;
            case AI_Types.type_Healer:
                spawned = AI_Manager.minionHealerPool.Pull();
                break;
            case AI_Types.type_FishHook:
                spawned = AI_Manager.minionFishHookPool.Pull();
                break;
        }

        // The corpse goes back to its pool and its coroutines are stopped before it is hidden, so
        // it can be reused without leftover routines.
        AI_Manager.corpseManager.Push(corpse.GetComponent<SCP_Corpse>());
        corpse.GetComponent<SCP_Corpse>().StopAllCoroutines();
        corpse.SetActive(false);

        spawned.transform.position = position;
        // The minion is added before UpdateIndicators runs, so it gets indicator slot Count-1.
        allMinions.Add(spawned);
        spawned.gameObject.SetActive(true);
        spawned.PlayAura();
        UpdateIndicators();
    }
    public void CheckMinions()
    {
        if (allMinions.Count == 0)
        {
            // Random.Range with ints leaves out the upper bound, so the index always falls in
            // 0..Length-1.
            SpawnCorpse(AI_Types.type_Spear, spawnPos[Random.Range(0, spawnPos.Length)].position);
        }
    }
    private void SpawnCorpse(AI_Types type, Vector3 position)
    {
        SCP_Corpse spawned = AI_Manager.corpseManager.Pull();
        // The type is set before ChangeSprite so the reused corpse shows the sprite for its new
        // type.
        spawned.corpseType = type;
        spawned.ChangeSprite();
        spawned.transform.position = position;
        spawned.gameObject.SetActive(true);
    }
    public void TeleportAllMinions()
    {
        for (int i = 0; i < allMinions.Count; i++)
        {
            allMinions[i].transform.position = minion_Teleport_Positions[i].position;
        }
    }
    public void RemoveMinion(SCP_AI_Base minion)
    {
        // Removing a minion that is not in a list does nothing, so calling this for a minion that
        // was never selected is fine.
        allMinions.Remove(minion);
        selectedMinions.Remove(minion);
        UpdateIndicators();
        CheckIndicators();
    }

    #region UI_Stuf
    private void UpdateIndicators()
    {
        // Every slot is reset first so slots past the new count are left empty. For example, with
        // 3 minions, slots 0 to 2 are filled and slots 3 to 5 are cleared.
        foreach (SCP_MinionIndicator indicator in allIndicators)
        {
            indicator.ResetIndicator();
        }

        for (int i = 0; i < allMinions.Count; i++)
        {
            allIndicators[i].UpdateIndicator(allMinions[i]);
        }
    }
    public void CheckIndicators()
    {
        foreach (SCP_MinionIndicator indicator in allIndicators)
        {
            indicator.CheckIndicator();
        }
    }
    #endregion

    #region Selection_Stuff
    public void SelectAllMinions()
    {
        foreach(SCP_AI_Base minion in allMinions)
        {
            // The Contains check keeps repeated calls from adding a minion twice, but SelectMinion
            // still runs each time.
            if(!selectedMinions.Contains(minion))
                selectedMinions.Add(minion);

            minion.SelectMinion();
        }
    }
    public void DeselectAllMinions()
    {
        foreach (SCP_AI_Base minion in selectedMinions)
        {
            minion.EndOverride();
            minion.DeselectMinion(false);
        }
        // The list is cleared only after the loop ends, because changing it inside the foreach
        // would make the enumerator throw.
        selectedMinions.Clear();
    }
    #endregion

    #region TrueDeath

    public void DestroyAllMinions()
    {
        // The loop runs over a copy so that minions leaving allMinions during OnDeath, for example
        // through RemoveMinion, don't break the enumeration.
        List<SCP_AI_Base> newMinion = new List<SCP_AI_Base>();

        foreach (SCP_AI_Base minion in allMinions)
        {
            newMinion.Add(minion);
        }

        foreach (SCP_AI_Base minion in newMinion)
        {
            minion.OnDeath();
        }
    }
    #endregion
}
