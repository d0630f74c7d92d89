/*
 * Manages one horizontal slice of the saga map by collecting the level node icons under nodes and
 * the chunk icons under chunks, then showing or hiding each group on request. Setup must run
 * first, because it fills both icon lists that every other method searches or iterates, and it
 * leaves both containers hidden. SetupNodes binds node icons to level data. Chunk icons are set up
 * lazily by LoadChunkSpines and torn down by UnloadChunkSpines, with IsChunksSetup preventing
 * repeated setup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Norbevex.Foundation.Base;
using Norbevex.Foundation.Unity;
using UnityEngine;
using UnityEngine.UI;

public class MapPortionPresenter : MonoBehaviour
{
  /// <summary>
  /// Key under which MapSagaPresenter stores this portion; its scroll window looks portions up by
  /// keys from 1 to numberOfPortions.
  /// </summary>
  public int index;

  public RectTransform chunks;
  public RectTransform nodes;

  private List<LevelNodeIcon> nodeIcons;
  private List<ChunkIcon>  chunkIcons;

  private ChunkManager chunkManager;
  private LevelManager levelManager;

  /// <summary>
  /// Starts as a no-op delegate until Setup replaces it.
  /// </summary>
  private Action<LevelManager.LevelData> onStartLevel = (a) => { };

  private bool IsNodesSetup { get; set; }

  private bool IsChunksSetup { get; set; }
  
  public void Setup(ChunkManager chunkManager, LevelManager levelManager, Action<LevelManager.LevelData> onStartLevel)
  {
    this.chunkManager = chunkManager;
    this.levelManager = levelManager;
    this.onStartLevel = onStartLevel;
    
    // Icons are collected before UnloadNodes and SetupChunks deactivate their containers, because
    // GetComponentsInChildren without includeInactive skips inactive objects.
    nodeIcons = LevelNodePresenters();
    chunkIcons = GetAllChunkPresenters();

    UnloadNodes();
    SetupChunks();
  }

  private void SetupChunks()
  {
     chunks.gameObject.SetActive(false);
  }

  public void SetupNodes()
  {
    foreach (LevelNodeIcon nodeIcon in nodeIcons)
    {
      LevelManager.LevelData levelData = levelManager.GetLevelDataById(nodeIcon.levelId);
      nodeIcon.Setup(levelData, levelManager, chunkManager, onStartLevel);
    }

    IsNodesSetup = true;
  }
  
  /// <summary>
  /// Binds icons by position, so icon 0 gets levelDatas[0] and so on. The list needs at least as
  /// many entries as there are icons, and extra entries are ignored.
  /// </summary>
  public void SetupNodes(List<LevelManager.LevelData> levelDatas)
  {
    int countItem = nodeIcons.Count;
    for (int idx = 0; idx < countItem; idx++)
    {
      nodeIcons[idx].Setup(levelDatas[idx], levelManager, chunkManager, onStartLevel);
    }

    IsNodesSetup = true;
  }

  public int NodeIconsNumber()
  {
    return nodeIcons.Count;
  }

  public bool HasLevelNode(LevelManager.LevelData levelData)
  {
    return nodeIcons.Find(x => x.levelId == levelData.id) != null;
  }

  public LevelNodeIcon GetLevelNodeOf(LevelManager.LevelData levelData)
  {
    int levelId = levelData.id;
    return nodeIcons.Find(x => x.levelId == levelId);
  }
  
  public bool HasChunkIcon(ChunkManager.ChunkData chunkData)
  {
    return chunkIcons.Find(x => x.chunkId == chunkData.id) != null;
  }

  public ChunkIcon GetChunkIconOf(ChunkManager.ChunkData chunkData)
  {
    return chunkIcons.Find(x => x.chunkId == chunkData.id);
  }

  private List<LevelNodeIcon> LevelNodePresenters()
  {
    return nodes.GetComponentsInChildren<LevelNodeIcon>().ToList();
  }

  public List<ChunkIcon> GetAllChunkPresenters()
  {
    return chunks.GetComponentsInChildren<ChunkIcon>().ToList();
  }

  public void LoadChunkSpines()
  {
    // Icons set up once are not set up again until UnloadChunkSpines clears the flag.
    if (IsChunksSetup)
      return;
    
    chunks.gameObject.SetActive(true);
    foreach (ChunkIcon chunkIcon in chunkIcons)
    {
      chunkIcon.Setup(chunkManager);
    }

    IsChunksSetup = true;
  }
  
  public void UnloadChunkSpines()
  {
    chunks.gameObject.SetActive(false);
    foreach (ChunkIcon chunkIcon in chunkIcons)
    {
      chunkIcon.UnloadSpines();
    }

    IsChunksSetup = false;
  }

  public void LoadNodes()
  {
    nodes.gameObject.SetActive(true);
  }
  
  public void UnloadNodes()
  {
    nodes.gameObject.SetActive(false);
  }  
}
