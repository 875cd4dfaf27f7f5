/*
 * Turns a PlayerItemFlat into a drag-and-drop card and reports what happens to it through four
 * optional callbacks. A press enlarges the card. A release with no drag in between counts as a tap
 * and fires the press callback. The drag start, each move and the drag end each fire the drag
 * callback with a phase and the card's position. When one card is dropped on another, the two
 * cards exchange their players if the dragged object is named PlayerListItem, and otherwise
 * exchange their screen positions and scales. The isDragging and isBig flags carry state between
 * the press, drag and release callbacks.
 */
using FOX3api;
using UnityEngine;
using Torravan;

public class PlayerItemDragDrop : NGUIDragDropItem {


	public struct PressData {
        public PlayerItemFlat playerItem;
    }

    /// <summary>
    /// Every drag event fills isFromPlayerList with the same test, true only when the dragged
    /// object is named PlayerListItem.
    /// </summary>
    public struct DragData {
        public PlayerItemFlat currentPlayerItem;
        public int playerId;
        public DragOperation draggingAction;
        public Vector2 delta;
        public Vector2 position;
        public bool isFromPlayerList;
    }

    public struct DragCancelData {
        public bool isFromPlayerList;
    }

    public struct SwapData {
         public PlayerItemFlat playerItem1;
         public PlayerItemFlat playerItem2;
         public bool isFromPlayerList;
     }

    public enum DragOperation {
        DRAG_BEGIN,
        DRAG_END,
        DRAG_MOVE
    }

    public delegate void PressDelegate(PressData pressData);
    public delegate void DragDelegate (DragData dragData);
    public delegate void DragCancelDelegate (DragCancelData dragCancelData);
    public delegate void SwapDelegate (SwapData swapData);

    public DragDelegate dragDelegate;
    public SwapDelegate swapDelegate;
    private DragCancelDelegate dragCancelDelegate;
    public PressDelegate pressDelegate;

    /// <summary>
    /// Set when a drag starts and cleared on each new press, so a release counts as a tap only if
    /// no drag happened since the press.
    /// </summary>
    private bool isDragging;
    /// <summary>
    /// Prevents enlarging twice: each ResizeForDrag raises widget depths again and replaces the
    /// record of raised widgets, so a second call would leave depths 120 higher than
    /// ResizeForNormalUse restores.
    /// </summary>
    private bool isBig;
    private PlayerItemFlat playerItem;

    // PlayerList情報パネルを表示するのにかかる時間
	public float playerPressHoldDelay = 0.2f;

	//ドラッグドロップオフフラグ
	public static bool DragDropDisabled = false;

    #region Unity Callbacks

    protected override void Awake() {
    	base.Awake();
        playerItem = gameObject.GetComponent<PlayerItemFlat>();
    }

    protected override void Start() {
        
    	base.Start();
        // The base hold delay comes from the serialized field, which defaults to 0.2 seconds;
        // SetDragRestriction can later set it to zero.
        pressAndHoldDelay = playerPressHoldDelay;
    }

    void OnApplicationFocus(bool focusStatus) {
        // Only losing focus matters here; if a drag is in progress at that moment it is ended, so
        // the card shrinks back and listeners get a DRAG_END.
        if (focusStatus) {
            return;
        }

        if (mDragging){
            OnDragDropEnd();
        }
    }
    #endregion

    protected override void registReturnAnimation(GameObject source, float returnSec) {
        // Listeners hear of the cancel before the base return animation is registered, and the
        // base is given zero as the return time.
        if (dragCancelDelegate != null) {
            DragCancelData dragCancelData = new DragCancelData();
            dragCancelData.isFromPlayerList = source.transform.name == "PlayerListItem";
            dragCancelDelegate(dragCancelData);
        }
        base.registReturnAnimation(source, 0);
    }

    private bool IsDisabled() {
        // All input is ignored while the component is off, a carousel swipe is running, dragging
        // is turned off globally, or the card's player is invalid; the player is read directly, so
        // it must be set.
        return !this.enabled || CarouselSwipe.IsSwiping || DragDropDisabled || !playerItem.player.IsPlayerValid();
    }

    protected override void OnPress( bool isPressed ) {
        if (IsDisabled()) {
            return;
        }

        // A release with no drag in between is a tap: the press callback fires and the card
        // returns to normal size.
        if (!isPressed && !isDragging) {
            if (pressDelegate != null) {
                PressData pressData = new PressData();
                pressData.playerItem = playerItem;
                pressDelegate(pressData);
            }
            isBig = false;
            playerItem.ResizeForNormalUse();
        }
        
        if (isPressed) {
            // Pressing clears the drag flag left by any earlier gesture and enlarges the card
            // once.
            isDragging = false;
            if (!isBig) {
                playerItem.ResizeForDrag();
                isBig = true;
            }
        }
        
        base.OnPress(isPressed);
    }

    protected override void OnDragStart() {
        if (IsDisabled()) {
            return;
        }

        // Marking the drag here is what stops the later release from firing the press callback.
        isDragging = true;
        base.OnDragStart();

    }    

    protected override void SwapIcon(GameObject surface, GameObject source) {
        PlayerItemFlat tempPlayerItem1 = surface.GetComponent<PlayerItemFlat>();
        PlayerItemFlat tempPlayerItem2 = source.GetComponent<PlayerItemFlat>();

        // If either card lacks an enabled player, the swap is cancelled and no swap callback
        // fires.
        if (!tempPlayerItem1.IsPlayerEnabled || !tempPlayerItem2.IsPlayerEnabled) {
            DebugUtils.LogWarning("Swapping disabled player, ignoring", DebugUtils.Hockey.SEND_NEVER);
            return;
        }

        bool isFromPlayerList = source.transform.name == "PlayerListItem";
        if( isFromPlayerList ) {

            // キャラを入れ替え
            if (tempPlayerItem1.player == null || tempPlayerItem2.player == null) {
                return;
            }

            // The target card's player, position and inventory id are saved before they are
            // overwritten, and then the two cards exchange them.
            Player tempPlayer = tempPlayerItem1.player.ClonePlayer();
            int tempPos = tempPlayerItem1.Position;
            int inventoryId = tempPlayerItem1.InventoryId;

            Player player = tempPlayerItem2.player.ClonePlayer();
            tempPlayerItem1.SetPlayer(player);
            tempPlayerItem1.Position = tempPlayerItem2.Position;
            tempPlayerItem1.InventoryId = player.inventoryId;

            tempPlayerItem2.SetPlayer( tempPlayer.ClonePlayer() );
            tempPlayerItem2.Position = tempPos;
            tempPlayerItem2.InventoryId = inventoryId;

        }else {
            // 座標を入れ替え
            Vector3 pos = source.transform.position;
            // Cards that are already placed only trade places: positions and scales are exchanged,
            // and their players stay put.
            source.transform.position = surface.transform.position;
            surface.transform.position = pos;

            Vector2 scale = tempPlayerItem2.Scale;
            tempPlayerItem2.Scale = tempPlayerItem1.Scale;
            tempPlayerItem1.Scale = scale;
        }

        // In both branches the callback receives the drop target as playerItem1 and the dragged
        // card as playerItem2.
        if (swapDelegate != null) {
            SwapData swapData = new SwapData();
            swapData.playerItem1 = tempPlayerItem1;
            swapData.playerItem2 = tempPlayerItem2;
            swapData.isFromPlayerList = isFromPlayerList;

            swapDelegate(swapData);
        }
    }

	public void SetDragRestriction(UIDragDropItem.Restriction restriction) {
		this.restriction = restriction;
		// With no restriction a drag needs no hold before it starts; any other restriction waits
		// playerPressHoldDelay seconds.
		pressAndHoldDelay = restriction == UIDragDropItem.Restriction.None ? 0 : playerPressHoldDelay;
	}

    public void SetDragEventDelegate(DragDelegate callbackFunc) {
        dragDelegate = callbackFunc;
    }

    public void SetDragCancelEventDelegate(DragCancelDelegate callbackFunc) {
        dragCancelDelegate = callbackFunc;
    }

    public void SetPressEventDelegate(PressDelegate callbackFunc) {
        pressDelegate = callbackFunc;
    }

    public void SetSwapEventDelegate(SwapDelegate callbackFunc) {
        swapDelegate = callbackFunc;
    }
    
    protected override bool CheckDropableArea (GameObject target) {
        PlayerItemFlat playerItem       = target.gameObject.GetComponent<PlayerItemFlat>();
        PlayerItemDragDrop playerItemDd = target.gameObject.GetComponent<PlayerItemDragDrop>();
        // A drop counts only on an object that carries both an enabled PlayerItemFlat and an
        // enabled PlayerItemDragDrop.
        return (playerItem != null && playerItem.enabled) && (playerItemDd != null && playerItemDd.enabled);
    }

    protected override void OnDragDropMove( Vector2 delta ) {
        base.OnDragDropMove( delta );

        if (dragDelegate != null) {
            DragData dragData = new DragData();
            dragData.currentPlayerItem = playerItem;
            dragData.playerId = GetPlayerId();
            dragData.draggingAction = DragOperation.DRAG_MOVE;
            dragData.delta = delta;
            dragData.position = gameObject.transform.position;
            dragData.isFromPlayerList = gameObject.transform.name == "PlayerListItem";
            dragDelegate(dragData);
        }
    }

    protected override void OnDragDropEnd() {
        // The card is shrunk and its depths are restored before the base ends the drag, and the
        // DRAG_END report comes last with a zero delta.
        playerItem.ResizeForNormalUse();
        isBig = false;
        
        base.OnDragDropEnd();

        if (dragDelegate != null) {
            DragData dragData = new DragData();
            dragData.currentPlayerItem = playerItem;
            dragData.playerId = GetPlayerId();
            dragData.draggingAction = DragOperation.DRAG_END;
            dragData.delta = new Vector2(0,0);
            dragData.position = gameObject.transform.position;
            dragData.isFromPlayerList = gameObject.transform.name == "PlayerListItem";
            dragDelegate(dragData);
        }
    }
        

    protected override void OnDragDropStart() {
        base.OnDragDropStart();

        if (dragDelegate != null) {
            DragData dragData = new DragData();
            dragData.currentPlayerItem = playerItem;
            dragData.playerId = GetPlayerId();
            dragData.draggingAction = DragOperation.DRAG_BEGIN;
            // DRAG_BEGIN carries the touch's total movement so far, not a per-frame delta.
            dragData.delta = mTouch.totalDelta;
            dragData.position = gameObject.transform.position;
            dragData.isFromPlayerList = gameObject.transform.name == "PlayerListItem";
            dragDelegate(dragData);
        }
    }

    private int GetPlayerId() {
        // Throws a NullReferenceException if the card has no player.
        return playerItem.player.id;
    }

    protected override void BeginBackDrag(GameObject surface) {
        base.BeginBackDrag(surface);
    }
}
