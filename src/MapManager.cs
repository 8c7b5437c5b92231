/*
 * Runs the map scene. It builds node and connection views from the run's map, lays them out on the
 * panel, and colors them by how reachable they are from the player. It then sends node clicks to
 * battles, shops, rests, events and rewards. Start calls InitializeMap, waits one frame, then
 * positions nodes, places lines between those final positions and computes states. Run state lives
 * in the GameManager, reached through the runData and config properties; if no GameManager exists,
 * the scene creates one with a generated map. Window callbacks return here to save and refresh
 * accessibility, and a pending save is restored as a separate coroutine after a one-frame wait.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.SceneManagement;
using Random = System.Random;

public class MapManager : MonoBehaviour
{
    /// <summary>
    /// Used only when no GameManager exists: the floor generated and written into run data for
    /// direct testing; the inspector limits it to 1 through 3.
    /// </summary>
    [Range(1, 3)]
    [SerializeField] private int standaloneFloor = 1;

    [SerializeField] private RectTransform connectionsContainer;
    /// <summary>
    /// The size of this rect is the layout area PositionNodes spreads nodes across.
    /// </summary>
    [SerializeField] private RectTransform nodesParent;

    [Header("Windows")]
    [SerializeField] public EventWindowController eventWindow;
    [SerializeField] public RestWindowController restWindow;
    [SerializeField] public ShopWindowController shopWindow;
    [SerializeField] public RewardsManager rewardWindow;

    [Header("UI")]
    [SerializeField] private PlayerResourcesDisplay resourcesDisplay;
    [SerializeField] private MetaDeckView metaDeckView;

    [Header("Standalone Testing")]
    [SerializeField] private RunData standaloneRunData;
    [SerializeField] private GameConfig standaloneConfig;

    /// <summary>
    /// Both properties read through GameManager.Instance, so they work only after InitializeMap has
    /// made sure an instance exists, creating one in standalone mode.
    /// </summary>
    private RunData runData => GameManager.Instance.runData;
    private GameConfig config => GameManager.Instance.config;

    public Map map;
    /// <summary>
    /// One view per map node, filled by SpawnNodes. Layout, line placement and state updates all
    /// look nodes up here, so every node reachable through map.Layers and LeadsTo must have an
    /// entry.
    /// </summary>
    public Dictionary<MapNode, MapNodeView> nodeViews = new Dictionary<MapNode, MapNodeView>();
    /// <summary>
    /// One line per LeadsTo edge, created after positioning and recolored on every accessibility
    /// update.
    /// </summary>
    private List<MapConnectionLine> connectionLines = new List<MapConnectionLine>();

    public bool isStandalone;
    public DeckViewWindow deckViewWindow;

    // Preview state
    private bool isPreviewMode = false;
    /// <summary>
    /// When isPreviewMode is set, UpdateAccessibility colors the map as if the player had already
    /// moved to this node.
    /// </summary>
    private MapNode previewNode = null;

    // Cached shop state for save-scum prevention within a session
    private ShopSaveData cachedShopState;
    /// <summary>
    /// Shop state captured when a shop closes, tied to the node it was visited at. Re-entering that
    /// same node restores the saved stock instead of opening a new shop.
    /// </summary>
    private MapNode cachedShopNode;

    private void Start()
    {
        StartCoroutine(InitializeMapDelayed());
    }

    /// <summary>
    /// PositionNodes runs one frame after the views are spawned and reads the panel rect then.
    /// SpawnConnections must follow it because lines are placed between final node positions.
    /// UpdateAccessibility comes last because it colors the lines stored in connectionLines.
    /// </summary>
    private IEnumerator InitializeMapDelayed()
    {
        InitializeMap();
        yield return null;
        PositionNodes();
        SpawnConnections();
        UpdateAccessibility();
    }

    private void InitializeMap()
    {
        // Decided once per scene. With no GameManager, one is created below, and later code skips
        // saving, real battles and the menu.
        isStandalone = GameManager.Instance == null;

        if (isStandalone)
        {
            InitializeForStandalone();
        }

        // Read only after the standalone setup, because runData resolves through
        // GameManager.Instance.
        map = runData.currentMap;

        // Check for pending load before generating a new map
        if (!isStandalone && GameManager.Instance.PendingLoadData != null)
        {
            // The load data is cleared right after being handed off, so it is not applied a second
            // time by a later map scene.
            HandlePendingLoad(GameManager.Instance.PendingLoadData);
            GameManager.Instance.PendingLoadData = null;
        }

        // Check if already on BossNode
        if (runData.currentNode == map.FinishNode)
        {
            // Standing on the finish node ends the map: standalone reloads the scene for a fresh
            // map, otherwise the run ends as a victory. No views or windows are built in either
            // case.
            if (isStandalone)
            {
                SceneManager.LoadScene(SceneManager.GetActiveScene().name);
            }
            else
            {
                GameManager.Instance.EndRun(victory: true);
            }
            return;
        }

        // One deck view window per scene, shared by the deck display and the event, shop and rest
        // windows initialized below.
        deckViewWindow = Instantiate(PrefabRegistry.Instance.deckViewWindow, transform);
        deckViewWindow.gameObject.SetActive(false);

        resourcesDisplay.Initialize(runData);

        if (metaDeckView != null)
        {
            metaDeckView.Initialize(runData, deckViewWindow);
        }

        eventWindow.Initialize(this, deckViewWindow);
        shopWindow.Initialize(this, deckViewWindow);
        restWindow.Initialize(this, deckViewWindow);

        SpawnNodes();
    }

    /// <summary>
    /// Creates a GameManager and gives it the test config and a copy of standaloneRunData, so test
    /// runs do not modify the asset itself. It then generates a map for standaloneFloor, starts the
    /// player on its start node and prepares the deck, card pools and triggers.
    /// </summary>
    private void InitializeForStandalone()
    {
        GameObject gmObj = new GameObject("GameManager");
        var gm = gmObj.AddComponent<GameManager>();
        gm.config = standaloneConfig;
        gm.ChangeGameState(GameState.MapState);
        gm.runData = Instantiate(standaloneRunData);
        // From here on, runData resolves through the instance created above.
        runData.currentFloor = standaloneFloor;

        MapGenerator generator = new MapGenerator(config);
        runData.currentMap = generator.GenerateMap(standaloneFloor);
        runData.currentNode = runData.currentMap.StartNode;
        runData.currentNode.Visited = true;

        runData.InitializeFromTestDeck();
        runData.PopulateAvailableCards();
        runData.InitializeTriggers();
    }

    private void SpawnNodes()
    {
        foreach (List<MapNode> layer in map.Layers)
        {
            foreach (MapNode node in layer)
            {
                MapNodeView nodeView = Instantiate(PrefabRegistry.Instance.mapNode, nodesParent);
                nodeView.Initialize(node, this);
                nodeViews[node] = nodeView;
            }
        }
    }

    /// <summary>
    /// Lays out node views in three passes: grid position from layer and row, vertical centering
    /// and compression of regular nodes, then per-node jitter bounded by the gap to neighbours.
    /// Start and Boss nodes sit at the panel's vertical center with no jitter.
    /// </summary>
    private void PositionNodes()
    {
        // Grid spacing from panel size and config
        Rect panelRect = nodesParent.rect;
        Vector2 panelSize = panelRect.size;

        // Example: a panel 800 wide and 400 high, 5 layers and GridHeight 5 give spacings 800/4 =
        // 200 and 400/4 = 100; a node in layer 2, row 1 starts at (400, 300). A single layer or
        // row collapses that spacing to 0 instead of dividing by zero.
        int layerCount = map.Layers.Count;
        MapGenerationConfig mapConfig = config.Battle.MapGenerationConfig;
        int gridHeight = mapConfig.GridHeight;
        float jitterStrength = mapConfig.JitterStrength;
        float verticalCompression = mapConfig.VerticalCompression;

        // Calculate grid spacings
        float horizontalSpacing = layerCount > 1 ? panelSize.x / (layerCount - 1) : 0;
        float verticalSpacing = gridHeight > 1 ? panelSize.y / (gridHeight - 1) : 0;

        // Panel center Y for vertical compression
        float panelCenterY = panelSize.y / 2f;

        // Calculate base grid positions (before compression and jitter)
        Dictionary<MapNode, Vector2> gridPositions = new Dictionary<MapNode, Vector2>();
        foreach (var kvp in nodeViews)
        {
            MapNode node = kvp.Key;
            float baseX = node.Layer * horizontalSpacing;
            // Invert Row so higher rows are higher on screen
            float baseY = (gridHeight - 1 - node.Row) * verticalSpacing;
            gridPositions[node] = new Vector2(baseX, baseY);
        }

        // First pass: find the min and max Y of non-special nodes (encounters/shops/events)
        float minRegularY = float.MaxValue;
        float maxRegularY = float.MinValue;
        // Only regular nodes set the content range, so the special nodes fixed at the center do
        // not stretch it.
        foreach (var kvp in gridPositions)
        {
            if (kvp.Key.Type != NodeType.Start && kvp.Key.Type != NodeType.Boss)
            {
                minRegularY = Mathf.Min(minRegularY, kvp.Value.y);
                maxRegularY = Mathf.Max(maxRegularY, kvp.Value.y);
            }
        }

        // Calculate the content center of regular nodes
        float contentCenterY = (minRegularY + maxRegularY) / 2f;

        // Calculate vertical shift to center content
        float verticalShift = panelCenterY - contentCenterY;

        // Store compressed positions for neighbor calculation
        Dictionary<MapNode, Vector2> compressedPositions = new Dictionary<MapNode, Vector2>();

        // Calculate compressed positions
        foreach (var kvp in gridPositions)
        {
            MapNode node = kvp.Key;
            Vector2 gridPos = kvp.Value;

            // Example: regular Y from 100 to 300 has center 200; on a 400-high panel the shift is
            // 0, and with compression 0.5 a node at 300 moves to 200 + 100 × 0.5 = 250.
            if (node.Type == NodeType.Start || node.Type == NodeType.Boss)
            {
                // Special nodes stay at panel center
                compressedPositions[node] = new Vector2(gridPos.x, panelCenterY);
            }
            else
            {
                // Shift content to center, then apply compression
                float shiftedY = gridPos.y + verticalShift - panelCenterY; // relative to center
                float compressedY = panelCenterY + (shiftedY * verticalCompression);
                compressedPositions[node] = new Vector2(gridPos.x, compressedY);
            }
        }

        // Group nodes by layer and sort by compressed Y position
        Dictionary<int, List<MapNode>> layerNodes = new Dictionary<int, List<MapNode>>();
        foreach (List<MapNode> layer in map.Layers)
        {
            List<MapNode> sortedLayer = new List<MapNode>(layer);
            sortedLayer.Sort((a, b) =>
            {
                Vector2 posA = compressedPositions[a];
                Vector2 posB = compressedPositions[b];
                return posA.y.CompareTo(posB.y); // Sort top to bottom
            });
            // Sorted by ascending compressed Y and keyed by the Layer of its first node. This
            // expects every layer list to be non-empty and its nodes to share one Layer value.
            layerNodes[sortedLayer[0].Layer] = sortedLayer;
        }

        // Second pass: add jitter based on available space
        foreach (var kvp in nodeViews)
        {
            MapNode node = kvp.Key;
            MapNodeView nodeView = kvp.Value;
            RectTransform rt = nodeView.GetComponent<RectTransform>();

            Vector2 basePos = compressedPositions[node];

            // Special nodes (Start and Boss) don't get jitter
            if (node.Type == NodeType.Start || node.Type == NodeType.Boss)
            {
                rt.anchoredPosition = basePos;
                continue;
            }

            // Find neighbors in the same layer
            List<MapNode> layer = layerNodes[node.Layer];
            // The neighbours at index − 1 and index + 1 have the next lower and next higher
            // compressed Y. At either end of the layer, the gap is measured to the panel edge (0
            // or the panel height) instead.
            int indexInLayer = layer.IndexOf(node);

            // Calculate distances to neighbors (using compressed positions)
            float distAbove = indexInLayer > 0 ? basePos.y - compressedPositions[layer[indexInLayer - 1]].y : basePos.y;
            float distBelow = indexInLayer < layer.Count - 1 ? compressedPositions[layer[indexInLayer + 1]].y - basePos.y : panelSize.y - basePos.y;

            // Calculate horizontal neighbor distance
            float distLeft = node.Layer > 0 ? horizontalSpacing : basePos.x;
            // Horizontal room is one layer spacing, except in the first and last layers, where it
            // is the distance to the panel edge. Example: VisualOffset.x = 0.5, spacing 200 and
            // JitterStrength 0.8 move the node 0.5 × 100 × 0.8 = 40 to the right.
            float distRight = node.Layer < layerCount - 1 ? horizontalSpacing : panelSize.x - basePos.x;

            // Apply jitter based on VisualOffset direction and available space
            float xJitter = node.VisualOffset.x >= 0
                ? node.VisualOffset.x * (distRight / 2) * jitterStrength
                : node.VisualOffset.x * (distLeft / 2) * jitterStrength;

            // The sign of each offset picks which gap bounds the move, and only half that gap is
            // used. With offsets of magnitude at most 1 and strength at most 1, a node moves at
            // most halfway toward its neighbour or the edge.
            float yJitter = node.VisualOffset.y >= 0
                ? node.VisualOffset.y * (distBelow / 2) * jitterStrength
                : node.VisualOffset.y * (distAbove / 2) * jitterStrength;

            rt.anchoredPosition = new Vector2(basePos.x + xJitter, basePos.y + yJitter);
        }
    }

    /// <summary>
    /// Reads the anchored positions PositionNodes set, so it must run after it. Every LeadsTo
    /// target needs a view in nodeViews or the lookup throws.
    /// </summary>
    private void SpawnConnections()
    {
        foreach (List<MapNode> layer in map.Layers)
        {
            foreach (MapNode node in layer)
            {
                foreach (MapNode targetNode in node.LeadsTo)
                {
                    MapConnectionLine connectionLine = Instantiate(PrefabRegistry.Instance.mapConnectionLine, connectionsContainer);
                    connectionLine.Initialize(node, targetNode);

                    RectTransform fromRect = nodeViews[node].GetComponent<RectTransform>();
                    RectTransform toRect = nodeViews[targetNode].GetComponent<RectTransform>();

                    connectionLine.PositionBetween(fromRect, toRect);
                    connectionLines.Add(connectionLine);
                }
            }
        }
    }

    /// <summary>
    /// Breadth-first walk over LeadsTo. A node is expanded only when first added to the set, so
    /// shared successors are visited once and the start node is part of the result. Example: A→B,
    /// A→C, B→D, C→D gives {A, B, C, D}, with D expanded once.
    /// </summary>
    private HashSet<MapNode> CalculateAllReachableNodes(MapNode fromNode)
    {
        HashSet<MapNode> reachable = new HashSet<MapNode>();
        Queue<MapNode> toVisit = new Queue<MapNode>();

        toVisit.Enqueue(fromNode);

        while (toVisit.Count > 0)
        {
            MapNode current = toVisit.Dequeue();
            if (reachable.Add(current))
            {
                foreach (MapNode next in current.LeadsTo)
                {
                    toVisit.Enqueue(next);
                }
            }
        }

        return reachable;
    }

    /// <summary>
    /// Returns the nodes lying on some route from the player's node to target, both ends included.
    /// It builds predecessor lists from every edge, walks backward from target, then keeps only
    /// nodes forward-reachable from the player. Example: P→X→T and Q→T, with Q not reachable from
    /// P, gives {P, X, T}. If target is unreachable, the result is empty.
    /// </summary>
    private HashSet<MapNode> CalculateNodesOnPathTo(MapNode target)
    {
        // Build reverse adjacency map: node -> list of predecessors
        var reverseLinks = new Dictionary<MapNode, List<MapNode>>();
        foreach (var layer in map.Layers)
        {
            foreach (var node in layer)
            {
                foreach (var next in node.LeadsTo)
                {
                    if (!reverseLinks.TryGetValue(next, out var preds))
                    {
                        preds = new List<MapNode>();
                        reverseLinks[next] = preds;
                    }
                    preds.Add(node);
                }
            }
        }

        // BFS backward from target to find all nodes that can reach it
        var nodesOnPath = new HashSet<MapNode>();
        var toVisit = new Queue<MapNode>();
        toVisit.Enqueue(target);

        while (toVisit.Count > 0)
        {
            var current = toVisit.Dequeue();
            if (nodesOnPath.Add(current))
            {
                if (reverseLinks.TryGetValue(current, out var preds))
                {
                    foreach (var pred in preds)
                    {
                        toVisit.Enqueue(pred);
                    }
                }
            }
        }

        // Intersect with forward-reachable from player
        var forwardReachable = CalculateAllReachableNodes(runData.currentNode);
        nodesOnPath.IntersectWith(forwardReachable);

        return nodesOnPath;
    }

    /// <summary>
    /// Each node gets one state in priority order: visited (the player's node counts), a direct
    /// successor, reachable in more steps, or none. The isPlayerNode flag is passed to the view
    /// separately from the state.
    /// </summary>
    private void UpdateAccessibility(bool animate = false)
    {
        if (isPreviewMode)
        {
            UpdateAccessibilityForPreview(animate);
            return;
        }

        MapNode playerNode = runData.currentNode;

        // Available nodes (direct connections, highest priority for coloring)
        HashSet<MapNode> availableNodes = new HashSet<MapNode>();

        foreach (MapNode node in playerNode.LeadsTo)
        {
            availableNodes.Add(node);
        }

        // Potential nodes (reachable via multi-step, excluding available)
        HashSet<MapNode> potentialNodes = CalculateAllReachableNodes(playerNode);
        // The player's own node and its direct successors are removed, so the potential set holds
        // only nodes two or more steps away.
        potentialNodes.Remove(playerNode);
        potentialNodes.ExceptWith(availableNodes);

        // Update node states
        foreach (var kvp in nodeViews)
        {
            MapNode node = kvp.Key;
            MapNodeView nodeView = kvp.Value;

            NodeState state;
            if (node.Visited || node == playerNode)
                state = NodeState.Visited;
            else if (availableNodes.Contains(node))
                state = NodeState.Available;
            else if (potentialNodes.Contains(node))
                state = NodeState.Potential;
            else
                state = NodeState.Unavailable;

            bool isPlayerNode = node == playerNode;
            nodeView.SetState(state, animate, isPlayerNode);
        }

        // Update connection line states
        foreach (MapConnectionLine connectionLine in connectionLines)
        {
            MapNode fromNode = connectionLine.fromNode;
            // A line can only be Potential if its start node is visited, is the player's node, or
            // is reachable. A line from an unreachable side branch into a reachable node stays
            // Unavailable.
            bool fromIsActive = fromNode.Visited || fromNode == playerNode ||
                                availableNodes.Contains(fromNode) || potentialNodes.Contains(fromNode);

            LineState state;
            // Priority: traveled > available outgoing > potential (both endpoints reachable) > unavailable
            if (connectionLine.toNode.Visited && (connectionLine.fromNode.Visited || connectionLine.fromNode == playerNode))
                state = LineState.Visited;
            else if (connectionLine.fromNode == playerNode && availableNodes.Contains(connectionLine.toNode))
                state = LineState.Available;
            else if (fromIsActive && (potentialNodes.Contains(connectionLine.toNode) ||
                                       availableNodes.Contains(connectionLine.toNode)))
                state = LineState.Potential;
            else
                state = LineState.Unavailable;

            connectionLine.SetState(state, animate);
        }
    }

    /// <summary>
    /// Colors the map as if the player were at previewNode. Nodes on the route from the player to
    /// it count as visited, its successors as available, and deeper nodes as potential. Line states
    /// come only from the stored endpoint states, plus whether the line starts at previewNode.
    /// </summary>
    private void UpdateAccessibilityForPreview(bool animate)
    {
        // Calculate nodes ON the path to the preview node
        HashSet<MapNode> nodesOnPath = CalculateNodesOnPathTo(previewNode);

        // Available nodes (direct connections from target)
        HashSet<MapNode> availableNodes = new HashSet<MapNode>();
        foreach (MapNode node in previewNode.LeadsTo)
        {
            availableNodes.Add(node);
        }

        // Potential nodes (reachable via multi-step, excluding available)
        HashSet<MapNode> potentialNodes = CalculateAllReachableNodes(previewNode);
        potentialNodes.Remove(previewNode);
        potentialNodes.ExceptWith(availableNodes);

        // Build node state map for connection line lookup
        Dictionary<MapNode, NodeState> nodeStates = new Dictionary<MapNode, NodeState>();

        foreach (var kvp in nodeViews)
        {
            MapNode node = kvp.Key;
            MapNodeView nodeView = kvp.Value;

            NodeState state;
            if (node.Visited || nodesOnPath.Contains(node))
                state = NodeState.Visited;
            else if (availableNodes.Contains(node))
                state = NodeState.Available;
            else if (potentialNodes.Contains(node))
                state = NodeState.Potential;
            else
                state = NodeState.Unavailable;

            // Kept so the line pass below can look up both endpoints without recomputing.
            nodeStates[node] = state;
            nodeView.SetState(state, animate, node == runData.currentNode);
        }

        foreach (MapConnectionLine connectionLine in connectionLines)
        {
            NodeState fromState = nodeStates[connectionLine.fromNode];
            NodeState toState = nodeStates[connectionLine.toNode];

            LineState state;
            // Priority: both endpoints visited > origin is target with available toNode > toNode available (not from unavailable) > toNode potential (from reachable) > unavailable
            if (toState == NodeState.Visited && fromState == NodeState.Visited)
                state = LineState.Visited;
            else if (connectionLine.fromNode == previewNode && toState == NodeState.Available)
                state = LineState.Available;
            else if (toState == NodeState.Available && fromState != NodeState.Unavailable)
                state = LineState.Potential;
            else if (toState == NodeState.Potential && fromState != NodeState.Unavailable)
                state = LineState.Potential;
            else
                state = LineState.Unavailable;

            // Example: a line from a route node other than previewNode into one of previewNode's
            // successors has states Visited to Available, so it is drawn Potential rather than
            // Available.
            connectionLine.SetState(state, animate);
        }
    }

    /// <summary>
    /// node must be non-null, since the preview pass reads its LeadsTo.
    /// </summary>
    public void StartPreview(MapNode node)
    {
        isPreviewMode = true;
        previewNode = node;
        UpdateAccessibility(animate: true);
    }

    public void EndPreview()
    {
        // The flag is cleared before the refresh, so UpdateAccessibility takes the normal path and
        // never reads the cleared previewNode.
        isPreviewMode = false;
        previewNode = null;
        UpdateAccessibility(animate: true);
    }

    public void OnNodeClicked(MapNode node)
    {
        EnterNode(node);
    }

    /// <summary>
    /// Moves the player first, marking both the old and new nodes visited. Any save made below is
    /// therefore taken after the move. It then dispatches on node type to a battle, window or
    /// reward flow.
    /// </summary>
    private void EnterNode(MapNode node)
    {
        ErrorContext.Log($"EnterNode: type={node.Type} layer={node.Layer} floor={runData.currentFloor}");
        runData.currentNode.Visited = true;
        runData.currentNode = node;
        node.Visited = true;

        // Clear shop cache if entering a different node
        if (node.Type != NodeType.Shop || cachedShopNode != node)
        {
            // The cache survives only when re-entering the same shop node. Entering anything else
            // drops it, so OpenShop later calls Show instead of RestoreFromSave.
            cachedShopState = null;
            cachedShopNode = null;
        }

        // Auto-save before entering node (preserve cached shop state if re-entering)
        if (!isStandalone && !runData.isTutorial)
        {
            // When re-entering a cached shop, its state goes into the save, so a reload caches the
            // same stock again through RestoreContextAfterInit.
            if (node.Type == NodeType.Shop && cachedShopState != null)
                SaveManager.Instance.SaveCurrentState(GameState.MapState, cachedShopState);
            else
                SaveManager.Instance.SaveCurrentState(GameState.MapState);
        }

        if (isStandalone && node == map.FinishNode)
        {
            // The GameManager made for this mode would outlive the load and end the next map as a run.
            Destroy(GameManager.Instance.gameObject);
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
            return;
        }

        switch (node.Type)
        {
            case NodeType.Start:
                UpdateAccessibility();
                break;
            case NodeType.Battle:
                runData.RecordMapEntry(new MapHistoryEntry("Battle"));
                StartBattle(node, BattleType.Common);
                break;
            case NodeType.EliteBattle:
                runData.RecordMapEntry(new MapHistoryEntry("EliteBattle"));
                StartBattle(node, BattleType.Elite);
                break;
            case NodeType.Boss:
                runData.RecordMapEntry(new MapHistoryEntry("Boss"));
                StartBattle(node, BattleType.Boss);
                break;
            case NodeType.Rest:
                runData.RecordMapEntry(new MapHistoryEntry("Rest"));
                restWindow.Show(runData, OnRestCompleted);
                break;
            case NodeType.Shop:
                runData.RecordMapEntry(new MapHistoryEntry("Shop"));
                OpenShop(OnShopCompleted);
                break;
            case NodeType.Event:
                // Tutorial runs show the configured tutorial event, skipping both the history
                // entry and the random draw below.
                if (runData.isTutorial)
                {
                    var tutEvent = SharedConfig.Instance.Tutorial.TutorialEvent;
                    runData.seenEvents.Add(tutEvent);
                    eventWindow.ShowEvent(tutEvent, runData, OnEventCompleted);
                    break;
                }

                runData.RecordMapEntry(new MapHistoryEntry("EventStart"));
                // The draw picks an unseen event with chance remaining/(remaining + 1). Example: 3
                // unseen events give Next(0, 4) in 0..3, and only 3 falls back, a 1 in 4 chance.
                // With 0 unseen, Next(0, 1) returns 0 and the fallback is taken. SelectRandomEvent
                // applies the same filter, so it finds at least one event here.
                int remainingEvents = config.Events.EventPool.Count(e => !runData.seenEvents.Contains(e));

                if (RNGManager.Instance.Events.Next(0, remainingEvents + 1) < remainingEvents)
                {
                    var selectedEvent = SelectRandomEvent();
                    runData.seenEvents.Add(selectedEvent);
                    eventWindow.ShowEvent(selectedEvent, runData, OnEventCompleted);
                }
                else
                {
                    EnterEventFallbackNode(node);
                }
                break;
            case NodeType.Reward:
                runData.RecordMapEntry(new MapHistoryEntry("Reward"));
                ShowMapRewards(node);
                break;
            default:
                throw new ArgumentException($"Unsupported node type: {node.Type}");
        }
    }

    /// <summary>
    /// A reward node offers generated cards, blood shards for this floor and layer, and at most one
    /// artifact, using the elite major-artifact chance. All draws share the Battle random stream,
    /// so reordering them changes which rewards a given seed yields.
    /// </summary>
    private void ShowMapRewards(MapNode node)
    {
        if (isStandalone)
        {
            // Standalone Reward node behaves like a battle reward
            SimulateBattleRewards(node);
            return;
        }

        var rewardsConfig = config.Rewards;
        var rng = RNGManager.Instance.Battle;
        var cardRewards = RewardsManager.GenerateCardRewards(rewardsConfig, rng, runData);
        var bloodShards = RewardsManager.CalculateBloodShards(rewardsConfig, runData.currentFloor, node.Layer, NodeType.Reward);

        var artifactRewards = new List<Artifact>();
        bool isMajor = rng.NextDouble() < rewardsConfig.MajorArtifactChanceElite;
        var reward = SelectRandomArtifact(rng, isMajor ? ArtifactType.Major : ArtifactType.Minor);
        if (reward != null)
            artifactRewards.Add(reward);

        rewardWindow.Show(cardRewards, artifactRewards, bloodShards, OnRewardCompleted);

        // Saved right after the window opens, so a reload reopens this reward screen through
        // RestoreContextAfterInit.
        if (!runData.isTutorial)
        {
            var rewardsSaveData = rewardWindow.CreateSaveData();
            SaveManager.Instance.SaveCurrentState(GameState.MapState, rewardsSaveData);
        }
    }

    /// <summary>
    /// Candidates are templates of the given type that the run does not already hold. Returns null
    /// when all are owned, which callers treat as no artifact.
    /// </summary>
    private Artifact SelectRandomArtifact(Random rng, ArtifactType type)
    {
        var candidates = AssetLookup.Artifacts
            .Where(a => a.Type == type && !runData.artifacts.Any(x => x.template == a))
            .ToList();

        if (candidates.Count == 0)
            return null;

        return candidates[rng.Next(candidates.Count)];
    }

    private void OnRewardCompleted()
    {
        // Save state after reward is picked
        if (!isStandalone && !runData.isTutorial)
            SaveManager.Instance.SaveCurrentState(GameState.MapState);

        UpdateAccessibility();
    }

    /// <summary>
    /// Picks combat with chance currentBlood/(currentBlood + bloodShards), otherwise a shop.
    /// Example: 30 blood and 10 shards make Next(0, 40) below 30 mean combat, 3 in 4. A total of
    /// zero or less picks combat without drawing, which also keeps Next from getting an upper bound
    /// below its lower one.
    /// </summary>
    private void EnterEventFallbackNode(MapNode node)
    {
        int currentBlood = runData.currentBlood;
        int bloodShards = runData.bloodShards;
        int total = currentBlood + bloodShards;

        if (total <= 0 || RNGManager.Instance.Events.Next(0, total) < currentBlood)
        {
            runData.RecordMapEntry(new MapHistoryEntry("EventCombat"));
            StartBattle(node, BattleType.Common);
        }
        else
        {
            runData.RecordMapEntry(new MapHistoryEntry("EventShop"));
            OpenShop(OnShopCompleted);
        }
    }

    /// <summary>
    /// Returns null when every pooled event has been seen.
    /// </summary>
    private MapEvent SelectRandomEvent()
    {
        List<MapEvent> availableEvents = config.Events.EventPool
            .Where(e => !runData.seenEvents.Contains(e))
            .ToList();

        if (availableEvents.Count == 0)
            return null;

        int randomIndex = RNGManager.Instance.Events.Next(0, availableEvents.Count);
        return availableEvents[randomIndex];
    }

    /// <summary>
    /// In tutorials, the battle type picks a preset; types without one get a null preset. The
    /// battle type and preset are stored on run data before the handoff to GameManager.
    /// </summary>
    public void StartBattle(MapNode node, BattleType battleType)
    {
        if (isStandalone)
        {
            // Standalone mode: simulate battle win and grant rewards
            SimulateBattleRewards(node);
            return;
        }

        runData.pendingBattleType = battleType;

        if (runData.isTutorial)
        {
            var tut = SharedConfig.Instance.Tutorial;
            runData.pendingBattlePreset = battleType switch
            {
                BattleType.Common => tut.TutorialBattle,
                BattleType.Elite => tut.TutorialElite,
                BattleType.Boss => tut.TutorialBoss,
                _ => null
            };
        }

        GameManager.Instance.TransitionToBattle(battleType);
    }

    /// <summary>
    /// Used in standalone mode in place of a real battle. It grants blood shards and a card
    /// directly to run data, plus an artifact: elite and reward nodes roll major or minor with the
    /// elite chance, and the boss takes from the boss pool. The rare pool is used only when the
    /// roll passes and rare cards exist; the common pool must be non-empty.
    /// </summary>
    private void SimulateBattleRewards(MapNode node)
    {
        var rewardsConfig = config.Rewards;
        var rng = RNGManager.Instance.Battle;

        // Grant blood shards
        int bloodShards = RewardsManager.CalculateBloodShards(rewardsConfig, runData.currentFloor, node.Layer, node.Type);
        runData.bloodShards += bloodShards;

        // Grant random unlocked card
        var cardPool = rng.NextDouble() < rewardsConfig.RareCardChance && runData.AvailableRareCards.Count > 0
            ? runData.AvailableRareCards
            : runData.AvailableCommonCards;

        var card = cardPool[rng.Next(cardPool.Count)];
        runData.AddCard(card);

        // Grant artifact based on node type
        if (node.Type == NodeType.EliteBattle || node.Type == NodeType.Reward)
        {
            bool isMajor = rng.NextDouble() < rewardsConfig.MajorArtifactChanceElite;
            var artifactType = isMajor ? ArtifactType.Major : ArtifactType.Minor;
            var candidates = AssetLookup.Artifacts
                .Where(a => a.Type == artifactType && !runData.artifacts.Any(x => x.template == a))
                .ToList();

            if (candidates.Count > 0)
                runData.AddArtifact(candidates[rng.Next(candidates.Count)]);
        }
        else if (node.Type == NodeType.Boss)
        {
            var candidates = AssetLookup.Artifacts
                .Where(a => a.Type == ArtifactType.Boss && !runData.artifacts.Any(x => x.template == a))
                .ToList();

            if (candidates.Count > 0)
                runData.AddArtifact(candidates[rng.Next(candidates.Count)]);
        }

        UpdateAccessibility();
    }

    private void OnEventCompleted()
    {
        // Record event exit
        var history = runData.mapHistory;
        // EventEnd is recorded only when the last entry is EventStart, so tutorial events, which
        // record no start, add none.
        if (history.Count > 0 && history[history.Count - 1].type == "EventStart")
            runData.RecordMapEntry(new MapHistoryEntry("EventEnd"));

        if (runData.pendingTeleportNode != null)
        {
            // The teleport target is cleared before entering it, so the EnterNode call below does
            // not see it again. EnterNode then saves, records history and dispatches as for a
            // clicked node.
            var target = runData.pendingTeleportNode;
            runData.pendingTeleportNode = null;
            EnterNode(target);
            return;
        }
        UpdateAccessibility();
    }

    private void OnRestCompleted()
    {
        UpdateAccessibility();
    }

    public void OpenShop(Action onShopCompleted)
    {
        // Tells shop-entry triggers whether this opening returns to the cached shop of the current
        // node.
        bool isCurrentNode = cachedShopState != null && cachedShopNode == runData.currentNode;

        var shopTriggerArgs = new EnteringShopTriggerArgs(runData, isCurrentNode);
        runData.triggers.Fire(shopTriggerArgs);

        if (shopTriggerArgs.pendingCardReward != null)
        {
            // A card reward produced by a trigger is shown first, and the shop opens from its
            // confirm callback. The save marks openShopAfterConfirm, so a reload resumes the same
            // chain.
            rewardWindow.Show(shopTriggerArgs.pendingCardReward, new List<Artifact>(), 0, () =>
                shopWindow.Show(runData, config.Shop, runData.currentFloor, onShopCompleted));

            if (!isStandalone && !runData.isTutorial)
            {
                var rewardsSaveData = rewardWindow.CreateSaveData();
                rewardsSaveData.openShopAfterConfirm = true;
                SaveManager.Instance.SaveCurrentState(GameState.MapState, rewardsSaveData);
            }
            return;
        }

        if (cachedShopState != null && cachedShopNode == runData.currentNode)
            shopWindow.RestoreFromSave(cachedShopState, runData, config.Shop, runData.currentFloor, onShopCompleted);
        else
            shopWindow.Show(runData, config.Shop, runData.currentFloor, onShopCompleted);
    }

    private void OnShopCompleted()
    {
        // Cache shop state for save-scum prevention
        cachedShopState = shopWindow.LastSaveData;
        cachedShopNode = runData.currentNode;

        UpdateAccessibility();
    }

    public void ExitToMenu()
    {
        // Does nothing in standalone mode.
        if (isStandalone) return;
        GameManager.Instance.ReturnToMainMenu();
    }

    public void OpenDeckView()
    {
        // Show only metadeck during map state
        deckViewWindow.ShowView("Deck", runData.metaDeck);
    }

    private void HandlePendingLoad(SaveData saveData)
    {
        StartCoroutine(RestoreContextAfterInit(saveData));
    }

    /// <summary>
    /// Restores at most one context, checked in the order shop, event, rest, rewards; a save with
    /// none of them leaves the plain map. Rewards saved by OpenShop carry openShopAfterConfirm, so
    /// confirming them opens the shop as before the reload.
    /// </summary>
    private IEnumerator RestoreContextAfterInit(SaveData saveData)
    {
        // Wait one extra frame so InitializeMap + PositionNodes + SpawnConnections + UpdateAccessibility complete
        yield return null;

        if (saveData.shopData != null)
        {
            // Cache shop state for re-entry (save-scum prevention)
            cachedShopState = saveData.shopData;
            cachedShopNode = runData.currentNode;
            // Don't restore — player will see the map and can click they node entered last to continue the shopping
        }
        else if (saveData.eventData != null)
        {
            eventWindow.RestoreFromSave(saveData.eventData, runData, OnEventCompleted);
        }
        else if (saveData.restData != null)
        {
            restWindow.RestoreFromSave(saveData.restData, runData, OnRestCompleted);
        }
        else if (saveData.rewardsData != null)
        {
            if (saveData.rewardsData.openShopAfterConfirm)
            {
                rewardWindow.RestoreFromSave(saveData.rewardsData, () =>
                    shopWindow.Show(runData, config.Shop, runData.currentFloor, OnShopCompleted));
            }
            else
            {
                rewardWindow.RestoreFromSave(saveData.rewardsData, OnRewardCompleted);
            }
        }
    }

}
