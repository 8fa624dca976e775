/*
 * Static helpers that turn unlock state into a percentage string for gallery items, endings,
 * achievements and branch-tree nodes. Each counts items in the static data from GameUtility, asks
 * the game data whether each one is unlocked, and returns the ratio times 100, truncated to an
 * integer, with a "%" suffix. Each returns an empty string when its data source or the game data
 * is null.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ProgressTracker
{
    /// <summary>
    /// Serializable pair of a UI Text and an integer id, so both can be set in the inspector.
    /// </summary>
    [Serializable]
    public struct ProgressText
    {
        [SerializeField]
        public Text targetText;

        [SerializeField]
        public int id;
    }

    /// <summary>
    /// Holds no state; every helper is static.
    /// </summary>
    public ProgressTracker()
    {
    }

    public static string GetGalleryUnlockedProgressByBatch(int batchID)
    {
        if(GameUtility.GetGalleryData() == null || GameUtility.GetGameData() == null)
        {
            return string.Empty;
        }

        int percentage = 0;
        int unlocked = 0;
        
        VNGalleryBatch batch = GameUtility.GetGalleryData().VNGalleryBatches[batchID];
        for(int i = 0; i < batch.VNGalleryItems.Count; i++)
        {
            VNGalleryItem item = batch.VNGalleryItems[i];
            if (GameUtility.GetGameData().isGalleryUnlocked(item.AssetName))
            {
                unlocked++;
            }
        }

        // The int cast truncates rather than rounds: 2 of 3 unlocked gives 66.67, shown as "66%".
        percentage = (int)((float)unlocked / (float)batch.VNGalleryItems.Count * 100);
        return percentage + "%";
    }

    public static string GetGalleryUnlockedProgressBatches(int startBatchID, int lastBatchID)
    {
        if (GameUtility.GetGalleryData() == null || GameUtility.GetGameData() == null)
        {
            return string.Empty;
        }

        int percentage = 0;
        int unlocked = 0;
        int total = 0;

        // Both bounds are inclusive, so (0, 2) covers batches 0, 1 and 2. Their items are pooled
        // rather than averaging per-batch percentages: 1 of 2 plus 3 of 4 gives 4 of 6, shown as
        // "66%".
        for (int i = startBatchID; i <= lastBatchID; i++)
        {
            VNGalleryBatch batch = GameUtility.GetGalleryData().VNGalleryBatches[i];
            for (int j = 0; j < batch.VNGalleryItems.Count; j++)
            {
                VNGalleryItem item = batch.VNGalleryItems[j];
                total++;
                if (GameUtility.GetGameData().isGalleryUnlocked(item.AssetName))
                {
                    unlocked++;
                }
            }
        }

        percentage = (int)((float)unlocked / (float)total * 100);
        return percentage + "%";
    }


    public static string GetGalleryUnlockedProgress()
    {
        if (GameUtility.GetGalleryData() == null || GameUtility.GetGameData() == null)
        {
            return string.Empty;
        }

        int percentage = 0;
        int unlocked = 0;
        int total = 0;

        foreach (VNGalleryBatch batch in GameUtility.GetGalleryData().VNGalleryBatches)
        {
            for (int i = 0; i < batch.VNGalleryItems.Count; i++)
            {
                VNGalleryItem item = batch.VNGalleryItems[i];
                total++;
                if (GameUtility.GetGameData().isGalleryUnlocked(item.AssetName))
                {
                    unlocked++;
                }
            }
        }

        percentage = (int)((float)unlocked / (float)total * 100);
        return percentage + "%";
    }

    public static string GetCGEpilogueProgress()
    {
        if (GameUtility.GetEndingsData() == null || GameUtility.GetGameData() == null)
        {
            return string.Empty;
        }

        // Declared float but assigned an already truncated value, so it always holds a whole
        // number and prints without decimals, as in "50%".
        float percentage = 0;
        int unlocked = 0;
        int total = 0;

        foreach (var batch in GameUtility.GetEndingsData().VNEndingsTabs)
        {
            Debug.Log(batch.tabName);
            for (int i = 0; i < batch.VNEndingsItems.Count; i++)
            {
                total++;
                // Endings are looked up by their numeric id converted to a string.
                if (GameUtility.GetGameData().isEndingUnlocked(batch.VNEndingsItems[i].id.ToString()))
                {
                    unlocked++;
                }
            }
        }

        percentage = (int)((float)unlocked / (float)total * 100);
        return percentage + "%";
    }

    public static string GetCGEpilogueProgressByBatch(int batchID)
    {
        if (GameUtility.GetEndingsData() == null || GameUtility.GetGameData() == null)
        {
            return string.Empty;
        }

        float percentage = 0;
        int unlocked = 0;

        var batch = GameUtility.GetEndingsData().VNEndingsTabs[batchID];
        for (int i = 0; i < batch.VNEndingsItems.Count; i++)
        {
            if (GameUtility.GetGameData().isEndingUnlocked(batch.VNEndingsItems[i].id.ToString()))
            {
                unlocked++;
            }
        }

        percentage = (int)((float)unlocked / (float)batch.VNEndingsItems.Count * 100);
        return percentage + "%";
    }

    public static string GetAchievementProgress()
    {
        if (GameUtility.GetAchivementsData() == null || GameUtility.GetGameData() == null)
        {
            return string.Empty;
        }

        float percentage = 0;
        int unlocked = 0;

        // Each achievement's unlock state is looked up by its id.
        for (int i = 0; i < GameUtility.GetAchivementsData().achievements.Length; i++)
        {
            if (GameUtility.GetGameData().isAchivementUnlocked(GameUtility.GetAchivementsData().achievements[i].id))
            {
                unlocked++;
            }
        }

        percentage = (int)((float)unlocked / (float)GameUtility.GetAchivementsData().achievements.Length * 100);
        return percentage + "%";
    }

    public static string GetBranchTreeUnlockedProgress(int chapter)
    {
        if(GameUtility.GetBranchTreeData(chapter) == null || GameUtility.GetGameData() == null )
        {
            return string.Empty;
        }

        float percentage = 0;
        int unlocked = 0;
        int total = 0;

        var data = GameUtility.GetBranchTreeData(chapter);
        for (int i = 0; i < data.nodes.Length; i++)
        {
            // Nodes whose TextValue is "-" count toward neither the total nor the unlocked count.
            if (data.nodes[i].TextValue != "-")
            {
                total++;
                // Unlock state is keyed by the chapter number and the node id, both as strings.
                if (GameUtility.GetGameData().isBranchTreeIconUnlocked(chapter.ToString(), data.nodes[i].id.ToString()))
                {
                    unlocked++;
                }
            }
        }

        percentage = (int)((float)unlocked / (float)total * 100);
        return percentage + "%";
    }
}
