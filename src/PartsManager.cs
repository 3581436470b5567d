/*
 * In Awake, loads the default and custom parts sets from JSON at the configured paths; it also
 * keeps a list of sets assigned in the Inspector. LoadPartsSets rebuilds each serialized set into
 * a PartsSet, resolving every part ID against partsCatalogue. The public properties hand out new
 * lists, so callers cannot change the stored ones, and PartsSets returns the Inspector-assigned
 * sets.
 */
using System.Collections.Generic;
using AltaVex.Parts;
using AltaVex.PartsSets;
using AltaVex.Utility;
using UnityEngine;

public class PartsManager : MonoBehaviour
{
    [SerializeField] private string defaultSetsPath;
    [SerializeField] private string customSetsPath;

    [SerializeField] private List<PartsSet> unityPartsSets;
    private List<PartsSet> defaultPartsSets;
    private List<PartsSet> customPartsSets;

    [SerializeField] private List<PartSO> partsCatalogue;

    private JsonDataService jsonDataService;

    private void Awake()
    {
        jsonDataService = new JsonDataService();
        defaultPartsSets = LoadPartsSets(jsonDataService, defaultSetsPath);
        customPartsSets = LoadPartsSets(jsonDataService, customSetsPath);
    }

    /// <summary>
    /// If a load returned null, reading the matching property throws ArgumentNullException from the
    /// List copy constructor.
    /// </summary>
    public List<PartsSet> DefaultPartsSets { get => new List<PartsSet>(defaultPartsSets); }
    public List<PartsSet> CustomPartsSets { get => new List<PartsSet>(customPartsSets); }
    public List<PartsSet> UnityPartsSets { get => new List<PartsSet>(unityPartsSets); }
    public List<PartsSet> PartsSets { get => UnityPartsSets; }

    private List<PartsSet> LoadPartsSets(IDataService dataService, string path)
    {
        PartsSetCollectionSerializable partsSetCollection = dataService.LoadData<PartsSetCollectionSerializable>(path);
        // A null result from the data service is passed on as null, not as an empty list.
        if (partsSetCollection == null) return null;

        List<PartsSet> partsSets = new List<PartsSet>();
        foreach (PartsSetSerializable partsSetSerializable in partsSetCollection.partsSets)
        {
            List<PartsSetItem> partsSetItems = new List<PartsSetItem>();
            foreach (PartsSetItemSerializable partsSetItemSerializable in partsSetSerializable.parts)
            {
                PartSO partSO = GetPartSO(partsSetItemSerializable.partID);
                Count count = partsSetItemSerializable.Count;

                PartsSetItem partsSetItem = new PartsSetItem(partSO, count);
                partsSetItems.Add(partsSetItem);
            }

            PartsSet partsSet = new PartsSet(partsSetSerializable.partSetName, partsSetItems);
            partsSets.Add(partsSet);
        }

        return partsSets;
    }

    private PartSO GetPartSO(string partID)
    {
        // Find returns the first part with a matching ID, or null when none matches, and that null
        // is stored in the PartsSetItem unchanged.
        return partsCatalogue.Find(p => p.PartID == partID);
    }
}
