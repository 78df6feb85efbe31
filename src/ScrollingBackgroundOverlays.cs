/*
 * Picks the background materials for the current mission, assigns them to a set of scene renderers
 * once at startup, then releases the materials that were not picked. SetAllLayers drives the work.
 * The opaque background and the rotating renderers each get one material or are deactivated. The
 * star and nebula choices are collected into one list that becomes the transparent renderer's
 * material array. Each choice is a switch on MissionSpawnManager.mCurrentMission that indexes one
 * of three inspector-filled material arrays. ClearUnusedMaterials then compares each array entry
 * with the renderers' current materials, unloads the textures of entries not in use and nulls the
 * arrays, so setup can run only once per instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScrollingBackgroundOverlays : MonoBehaviour
{
    /// <summary>
    /// Static reference to the most recently awoken instance; Awake overwrites it without checking
    /// for an existing one.
    /// </summary>
    public static ScrollingBackgroundOverlays mSelf;
    /// <summary>
    /// Opaque layer: gets one material from m_ScrollingOpaqueBGMaterials, or its GameObject is
    /// deactivated when the mission selects none.
    /// </summary>
    public MeshRenderer m_BackgroundRenderer;
    /// <summary>
    /// Gets the whole star-then-nebula list as its sharedMaterials array, or is deactivated when
    /// that list is empty.
    /// </summary>
    public MeshRenderer m_TransparentBackgroundRenderer;
    /// <summary>
    /// All entries receive the same material when one is chosen (only Mission17 chooses one);
    /// otherwise every entry's GameObject is deactivated.
    /// </summary>
    public MeshRenderer[] m_RotatingBackgroundRenderers;
    /// <summary>
    /// Indexed by mission in SetBGLayers and needs at least 42 entries, because Mission48 reads
    /// index 41. SetAllLayers sets it to null once setup is done.
    /// </summary>
    public Material[] m_ScrollingOpaqueBGMaterials;
    /// <summary>
    /// Indexed in SetStarLayers, where the highest index read is 11. Nulled after setup.
    /// </summary>
    public Material[] m_ScrollingStarMaterials;
    /// <summary>
    /// Read by both SetNebulaLayers and SetRotatingLayers. Index 9 is the planet material whose
    /// scroll speed is set per mission, and the highest index read is 38. Nulled after setup.
    /// </summary>
    public Material[] m_ScrollingNebulaMaterials;


    // Use this for initialization
    void Awake ()
    {
        mSelf = this;
        // Outside the editor, setup runs here; in the editor the same call is made from Start
        // instead. Application.isEditor gives the same answer in both places, so each instance
        // runs SetAllLayers exactly once.
        if (!Application.isEditor)
        {
            SetAllLayers();
        }
    }

    /// <summary>
    /// Order matters: every renderer must hold its final materials before ClearUnusedMaterials
    /// compares against them, or the chosen materials' textures would be unloaded too. Because this
    /// leaves the three arrays null, a second call would throw at the first array index.
    /// </summary>
    void SetAllLayers ()
    {       
        SetBGLayers();
        SetRotatingLayers();
        
        // The star material is added first and nebula materials after it. For Mission15 the list
        // ends up as star [5], nebula [8], then the planet nebula [9].
        List<Material> materialList = new List<Material>();
        SetStarLayers(materialList);
        SetNebulaLayers(materialList);

        // An empty list, as for Mission1, would leave the transparent renderer with nothing to
        // draw, so its object is switched off instead.
        if (materialList.Count > 0)
        {
            m_TransparentBackgroundRenderer.sharedMaterials = materialList.ToArray();
        }
        else
        {
            m_TransparentBackgroundRenderer.gameObject.SetActive(false);
        }

        // Called once before and once after the unloading steps, so the two outputs bracket them.
        SharedCode.LogLoadedResources();
        // Each call checks all three renderer groups, so the nebula material used only by the
        // rotating renderers in Mission17 is still kept.
        ClearUnusedMaterials(ref m_ScrollingOpaqueBGMaterials);
        ClearUnusedMaterials(ref m_ScrollingStarMaterials);
        ClearUnusedMaterials(ref m_ScrollingNebulaMaterials);
        // Runs after the three fields are nulled, so this component no longer references the
        // dropped materials when Unity looks for unused assets.
        Resources.UnloadUnusedAssets();
        SharedCode.LogLoadedResources();
    }

    /// <summary>
    /// An entry is kept when any material on the background, transparent or rotating renderers is
    /// the same object or shares its non-null main texture. Otherwise its main texture is unloaded
    /// and the entry is nulled. The groups are checked in that order, and later groups are skipped
    /// once a match is found.
    /// </summary>
    private void ClearUnusedMaterials (ref Material[] materialList)
    {
        for (int i = 0; i < materialList.Length; i++)
        {
            bool keepMaterial = false;

            foreach (Material mat in m_BackgroundRenderer.materials)
            {
                // The texture test also keeps a material that is a different object from the
                // renderer's but draws the same main texture. Both textures must be non-null, so
                // two materials without textures never count as a match.
                if (materialList[i].Equals(mat) || (materialList[i].mainTexture != null
                    && mat.mainTexture != null && materialList[i].mainTexture.Equals(mat.mainTexture)))
                {
                    keepMaterial = true;
                    break;
                }
            }
            
            // The transparent renderer is searched only when the background renderer gave no
            // match.
            if (!keepMaterial)
            {
                foreach (Material mat in m_TransparentBackgroundRenderer.materials)
                {
                    if (materialList[i].Equals(mat) || (materialList[i].mainTexture != null
                        && mat.mainTexture != null && materialList[i].mainTexture.Equals(mat.mainTexture)))
                    {
                        keepMaterial = true;
                        break;
                    }
                }
            }

            if (!keepMaterial)
            {
                foreach (MeshRenderer meshRend in m_RotatingBackgroundRenderers)
                {
                    // The outer foreach has no break, so this flag skips the remaining renderers
                    // once the inner loop has found a match.
                    if (!keepMaterial)
                    {
                        foreach (Material mat in meshRend.materials)
                        {
                            if (materialList[i].Equals(mat) || (materialList[i].mainTexture != null
                                && mat.mainTexture != null && materialList[i].mainTexture.Equals(mat.mainTexture)))
                            {
                                keepMaterial = true;
                                break;
                            }
                        }
                    }
                }
            }

            if (!keepMaterial)
            {
                // The texture is read before the entry is nulled, because it is still needed for
                // the unload below.
                Texture texture = materialList[i].mainTexture;
                materialList[i] = null;
                
                if (texture != null)
                {
                    // Only the texture is unloaded here; the material object itself is not
                    // unloaded in this method.
                    Resources.UnloadAsset(texture);
                }                
            }
        }
        // Because the parameter is passed by ref, this nulls the caller's field itself, not just a
        // local copy. Any Set*Layers call made afterwards would hit a null array.
        materialList = null;
    }

    /// <summary>
    /// Mission2 to Mission6 use index mission minus one, Mission7 to Mission11 share index 6, and
    /// Mission12 and Mission13 share index 7. From Mission14 on, each mission takes the next index,
    /// with Mission23 following Mission21 directly. For example, Mission30 gives 30 minus 7, index
    /// 23.
    /// </summary>
    public void SetBGLayers ()
    {
        Material bgMaterial = null;
        
        switch (MissionSpawnManager.mCurrentMission)
        {
            case MissionMap.Missions.Mission1:
                // Mission1 leaves bgMaterial null, which turns the background object off below.
                break;
            case MissionMap.Missions.Mission2:
                bgMaterial = m_ScrollingOpaqueBGMaterials[1];
                break;
            case MissionMap.Missions.Mission3:
                bgMaterial = m_ScrollingOpaqueBGMaterials[2];
                break;
            case MissionMap.Missions.Mission4:
                bgMaterial = m_ScrollingOpaqueBGMaterials[3];
                break;
            case MissionMap.Missions.Mission5:
                bgMaterial = m_ScrollingOpaqueBGMaterials[4];
                break;
            case MissionMap.Missions.Mission6:
                bgMaterial = m_ScrollingOpaqueBGMaterials[5];
                break;
            case MissionMap.Missions.Mission7:
            case MissionMap.Missions.Mission8:
            case MissionMap.Missions.Mission9:
            case MissionMap.Missions.Mission10:
            case MissionMap.Missions.Mission11:
                bgMaterial = m_ScrollingOpaqueBGMaterials[6];
                break;
            case MissionMap.Missions.Mission12:
            case MissionMap.Missions.Mission13:
                bgMaterial = m_ScrollingOpaqueBGMaterials[7];
                break;
            case MissionMap.Missions.Mission14:
                bgMaterial = m_ScrollingOpaqueBGMaterials[8];
                break;
            case MissionMap.Missions.Mission15:
                bgMaterial = m_ScrollingOpaqueBGMaterials[9];
                break;
            case MissionMap.Missions.Mission16:
                bgMaterial = m_ScrollingOpaqueBGMaterials[10];
                break;
            case MissionMap.Missions.Mission17:
                bgMaterial = m_ScrollingOpaqueBGMaterials[11];
                break;
            case MissionMap.Missions.Mission18:
                bgMaterial = m_ScrollingOpaqueBGMaterials[12];
                break;
            case MissionMap.Missions.Mission19:
                bgMaterial = m_ScrollingOpaqueBGMaterials[13];
                break;
            case MissionMap.Missions.Mission20:
                bgMaterial = m_ScrollingOpaqueBGMaterials[14];
                break;
            case MissionMap.Missions.Mission21:
                bgMaterial = m_ScrollingOpaqueBGMaterials[15];
                break;
            case MissionMap.Missions.Mission23:
                bgMaterial = m_ScrollingOpaqueBGMaterials[16];
                break;
            case MissionMap.Missions.Mission24:
                bgMaterial = m_ScrollingOpaqueBGMaterials[17];
                break;
            case MissionMap.Missions.Mission25:
                bgMaterial = m_ScrollingOpaqueBGMaterials[18];
                break;
            case MissionMap.Missions.Mission26:
                bgMaterial = m_ScrollingOpaqueBGMaterials[19];
                break;
            case MissionMap.Missions.Mission27:
                bgMaterial = m_ScrollingOpaqueBGMaterials[20];
                break;
            case MissionMap.Missions.Mission28:
                bgMaterial = m_ScrollingOpaqueBGMaterials[21];
                break;
            case MissionMap.Missions.Mission29:
                bgMaterial = m_ScrollingOpaqueBGMaterials[22];
                break;
            case MissionMap.Missions.Mission30:
                bgMaterial = m_ScrollingOpaqueBGMaterials[23];
                break;
            case MissionMap.Missions.Mission31:
                bgMaterial = m_ScrollingOpaqueBGMaterials[24];
                break;
            case MissionMap.Missions.Mission32:
                bgMaterial = m_ScrollingOpaqueBGMaterials[25];
                break;
            case MissionMap.Missions.Mission33:
                bgMaterial = m_ScrollingOpaqueBGMaterials[26];
                break;
            case MissionMap.Missions.Mission34:
                bgMaterial = m_ScrollingOpaqueBGMaterials[27];
                break;
            case MissionMap.Missions.Mission35:
                bgMaterial = m_ScrollingOpaqueBGMaterials[28];
                break;
            case MissionMap.Missions.Mission36:
                bgMaterial = m_ScrollingOpaqueBGMaterials[29];
                break;
            case MissionMap.Missions.Mission37:
                bgMaterial = m_ScrollingOpaqueBGMaterials[30];
                break;
            case MissionMap.Missions.Mission38:
                bgMaterial = m_ScrollingOpaqueBGMaterials[31];
                break;
            case MissionMap.Missions.Mission39:
                bgMaterial = m_ScrollingOpaqueBGMaterials[32];
                break;
            case MissionMap.Missions.Mission40:
                bgMaterial = m_ScrollingOpaqueBGMaterials[33];
                break;
            case MissionMap.Missions.Mission41:
                bgMaterial = m_ScrollingOpaqueBGMaterials[34];
                break;
            case MissionMap.Missions.Mission42:
                bgMaterial = m_ScrollingOpaqueBGMaterials[35];
                break;
            case MissionMap.Missions.Mission43:
                bgMaterial = m_ScrollingOpaqueBGMaterials[36];
                break;
            case MissionMap.Missions.Mission44:
                bgMaterial = m_ScrollingOpaqueBGMaterials[37];
                break;
            case MissionMap.Missions.Mission45:
                bgMaterial = m_ScrollingOpaqueBGMaterials[38];
                break;
            case MissionMap.Missions.Mission46:
                bgMaterial = m_ScrollingOpaqueBGMaterials[39];
                break;
            case MissionMap.Missions.Mission47:
                bgMaterial = m_ScrollingOpaqueBGMaterials[40];
                break;
            case MissionMap.Missions.Mission48:
                bgMaterial = m_ScrollingOpaqueBGMaterials[41];
                break;
            default:
                // Any mission value without a case above falls back to index 0.
                bgMaterial = m_ScrollingOpaqueBGMaterials[0];
                break;
        }

        // bgMaterial is null only for Mission1 or when the chosen array entry is itself null.
        if (bgMaterial != null)
        {
            m_BackgroundRenderer.sharedMaterial = bgMaterial;
        }
        else
        {
            m_BackgroundRenderer.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Adds at most one star material to the caller's list, and only the listed missions add one.
    /// SetAllLayers calls this before SetNebulaLayers, so the star layer comes first in the
    /// transparent renderer's material array.
    /// </summary>
    public void SetStarLayers (List<Material> materials)
    {
        Material starMaterial = null;
        
        switch (MissionSpawnManager.mCurrentMission)
        {
            case MissionMap.Missions.Mission1:
                break;
            case MissionMap.Missions.Mission2:
                starMaterial = m_ScrollingStarMaterials[0];
                break;
            case MissionMap.Missions.Mission3:
                starMaterial = m_ScrollingStarMaterials[3];
                break;
            case MissionMap.Missions.Mission9:
                starMaterial = m_ScrollingStarMaterials[4];
                break;
            case MissionMap.Missions.Mission11:
                starMaterial = m_ScrollingStarMaterials[1];
                break;
            case MissionMap.Missions.Mission15:
                starMaterial = m_ScrollingStarMaterials[5];
                break;
            case MissionMap.Missions.Mission20:
                starMaterial = m_ScrollingStarMaterials[6];
                break;
            case MissionMap.Missions.Mission21:
                starMaterial = m_ScrollingStarMaterials[7];
                break;
            case MissionMap.Missions.Mission27:
                starMaterial = m_ScrollingStarMaterials[8];
                break;
            case MissionMap.Missions.Mission29:
                starMaterial = m_ScrollingStarMaterials[9];
                break;
            case MissionMap.Missions.Mission32:
                starMaterial = m_ScrollingStarMaterials[10];
                break;
            case MissionMap.Missions.Mission40:
                starMaterial = m_ScrollingStarMaterials[11];
                break;
        }

        // Missions without a case leave starMaterial null and add nothing, so the list may still
        // be empty here.
        if (starMaterial != null)
        {
            materials.Add(starMaterial);
        }
    }

    /// <summary>
    /// Appends zero to three materials. Most listed missions add one, while planet missions first
    /// add their extra nebula material or materials, then the planet at index 9 after setting its
    /// _offsetSpeedX. For example, Mission39 appends [27], then [28], then the planet at speed
    /// 0.12.
    /// </summary>
    public void SetNebulaLayers (List<Material> materials)
    {
        Material nebulaMaterial = null;
        
        switch (MissionSpawnManager.mCurrentMission)
        {
            case MissionMap.Missions.Mission1:
                break;

            case MissionMap.Missions.Mission3:
                nebulaMaterial = m_ScrollingNebulaMaterials[9]; //planet
                // SetFloat changes the material object held in the array, so the speed last
                // written stays on that material for every renderer that uses it.
                nebulaMaterial.SetFloat("_offsetSpeedX", 0.06f);
                break;
            case MissionMap.Missions.Mission7:
                nebulaMaterial = m_ScrollingNebulaMaterials[1];
                break;        
            case MissionMap.Missions.Mission8:
                nebulaMaterial = m_ScrollingNebulaMaterials[2];
                break;     
            case MissionMap.Missions.Mission9:
                // The extra layer is added before the planet, so it comes before the planet in the
                // material array.
                materials.Add(m_ScrollingNebulaMaterials[3]);
                nebulaMaterial = m_ScrollingNebulaMaterials[9]; //planet
                nebulaMaterial.SetFloat("_offsetSpeedX", 0.06f);
                break;       
            case MissionMap.Missions.Mission10:
                nebulaMaterial = m_ScrollingNebulaMaterials[4];
                break;
            case MissionMap.Missions.Mission12:
                nebulaMaterial = m_ScrollingNebulaMaterials[5];
                break;
            case MissionMap.Missions.Mission13:
                nebulaMaterial = m_ScrollingNebulaMaterials[6];
                break;
            case MissionMap.Missions.Mission14:
                nebulaMaterial = m_ScrollingNebulaMaterials[7];
                break;
            case MissionMap.Missions.Mission15:
                materials.Add(m_ScrollingNebulaMaterials[8]);
                nebulaMaterial = m_ScrollingNebulaMaterials[9]; //planet
                nebulaMaterial.SetFloat("_offsetSpeedX", 0.06f);
                break;               
            case MissionMap.Missions.Mission18:
                nebulaMaterial = m_ScrollingNebulaMaterials[11];
                break;
            case MissionMap.Missions.Mission19:
                nebulaMaterial = m_ScrollingNebulaMaterials[12];
                break;
            case MissionMap.Missions.Mission21:
                materials.Add(m_ScrollingNebulaMaterials[13]);
                nebulaMaterial = m_ScrollingNebulaMaterials[9]; //planet
                nebulaMaterial.SetFloat("_offsetSpeedX", 0.06f);
                break;        
            case MissionMap.Missions.Mission23:
                nebulaMaterial = m_ScrollingNebulaMaterials[14];
                break;
            case MissionMap.Missions.Mission24:
                nebulaMaterial = m_ScrollingNebulaMaterials[15];
                break;
            case MissionMap.Missions.Mission25:
                nebulaMaterial = m_ScrollingNebulaMaterials[16];
                break;     
            case MissionMap.Missions.Mission26:
                nebulaMaterial = m_ScrollingNebulaMaterials[17];
                break;
            case MissionMap.Missions.Mission27:
                materials.Add(m_ScrollingNebulaMaterials[3]);
                nebulaMaterial = m_ScrollingNebulaMaterials[9]; //planet
                nebulaMaterial.SetFloat("_offsetSpeedX", 0.06f);
                break; 
            case MissionMap.Missions.Mission28:
                nebulaMaterial = m_ScrollingNebulaMaterials[19];
                break;
            // Mission31 and Mission32 share index 20; Mission32 also gets star index 10 from
            // SetStarLayers.
            case MissionMap.Missions.Mission31:
            case MissionMap.Missions.Mission32:
                nebulaMaterial = m_ScrollingNebulaMaterials[20];
                break;
            case MissionMap.Missions.Mission33:
                materials.Add(m_ScrollingNebulaMaterials[28]);
                nebulaMaterial = m_ScrollingNebulaMaterials[9]; //planet
                nebulaMaterial.SetFloat("_offsetSpeedX", 0.07f);
                break;  
            case MissionMap.Missions.Mission34:
                nebulaMaterial = m_ScrollingNebulaMaterials[21];
                break;
            case MissionMap.Missions.Mission35:
                materials.Add(m_ScrollingNebulaMaterials[22]);
                materials.Add(m_ScrollingNebulaMaterials[23]);
                nebulaMaterial = m_ScrollingNebulaMaterials[9]; //planet
                nebulaMaterial.SetFloat("_offsetSpeedX", 0.09f);
                break; 
            case MissionMap.Missions.Mission36:
                nebulaMaterial = m_ScrollingNebulaMaterials[24];
                break;
            case MissionMap.Missions.Mission37:             
                nebulaMaterial = m_ScrollingNebulaMaterials[25];
                break;
            case MissionMap.Missions.Mission38:
                nebulaMaterial = m_ScrollingNebulaMaterials[26];
                break;
            case MissionMap.Missions.Mission39:
                materials.Add(m_ScrollingNebulaMaterials[27]);
                materials.Add(m_ScrollingNebulaMaterials[28]);
                nebulaMaterial = m_ScrollingNebulaMaterials[9]; //planet
                nebulaMaterial.SetFloat("_offsetSpeedX", 0.12f);
                break;
            case MissionMap.Missions.Mission40:
                nebulaMaterial = m_ScrollingNebulaMaterials[29];
                break;
            case MissionMap.Missions.Mission41:
                nebulaMaterial = m_ScrollingNebulaMaterials[30];
                break;
            case MissionMap.Missions.Mission42:
                nebulaMaterial = m_ScrollingNebulaMaterials[31];
                break;
            case MissionMap.Missions.Mission43:
                nebulaMaterial = m_ScrollingNebulaMaterials[32];
                break;
            case MissionMap.Missions.Mission45:
                materials.Add(m_ScrollingNebulaMaterials[33]);
                nebulaMaterial = m_ScrollingNebulaMaterials[9]; //planet
                nebulaMaterial.SetFloat("_offsetSpeedX", 0.12f);
                break;
            case MissionMap.Missions.Mission46:
                materials.Add(m_ScrollingNebulaMaterials[34]);
                nebulaMaterial = m_ScrollingNebulaMaterials[35];
                break;
            case MissionMap.Missions.Mission47:
                // Index 31 is also Mission42's only nebula; here it is paired with index 36.
                materials.Add(m_ScrollingNebulaMaterials[31]);
                nebulaMaterial = m_ScrollingNebulaMaterials[36];
                break;
            case MissionMap.Missions.Mission48:
                materials.Add(m_ScrollingNebulaMaterials[38]);
                nebulaMaterial = m_ScrollingNebulaMaterials[36];
                break;                  
        }

        if (nebulaMaterial != null)
        {
            materials.Add(nebulaMaterial);
        }                
    }

    /// <summary>
    /// Only Mission17 selects a material, taken from the nebula array, and every rotating renderer
    /// gets that same one. For all other missions, each rotating renderer's object is turned off;
    /// an empty renderer array does nothing either way.
    /// </summary>
    public void SetRotatingLayers ()
    {
        Material rotationMaterial = null;

        switch (MissionSpawnManager.mCurrentMission)
        {
            case MissionMap.Missions.Mission17: //flutter
                rotationMaterial = m_ScrollingNebulaMaterials[10];
                break;
        }

        if (rotationMaterial != null)
        {
            for (int i = 0; i < m_RotatingBackgroundRenderers.Length; i++)
                m_RotatingBackgroundRenderers[i].sharedMaterial = rotationMaterial;
        }
        else
        {
            // These renderers are turned off, but ClearUnusedMaterials still compares against
            // their materials.
            for (int i = 0; i < m_RotatingBackgroundRenderers.Length; i++)
            m_RotatingBackgroundRenderers[i].gameObject.SetActive(false);            
        }
    }

    // Use this for initialization
    void Start ()
    {
        // The editor counterpart of the check in Awake, so in the editor setup happens in Start,
        // after Awake.
        if (Application.isEditor)
        {
            SetAllLayers();
        }
    }
	
	// Update is called once per frame
	void Update ()
    {
	}
}
