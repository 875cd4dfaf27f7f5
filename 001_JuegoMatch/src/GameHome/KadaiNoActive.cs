/*
 * Shows a two-button confirmation dialog and reports the choice through a callback. Create
 * attaches the component to a given object. On the first Update it turns the menu collision mask
 * on and opens the dialog, and the button handler turns the mask off and reports SelectLeague or
 * SelectNo.
 */
namespace GameHome
{
    using Menu;
    using UnityEngine;
    using Torravan;

    public class KadaiNoActive : MonoBehaviour
    {
        private Mode mode;
        private InitParam initParam;

        /// <summary>
        /// Returns null without adding a component when the parameters or their callback are
        /// missing, so callers must check the result.
        /// </summary>
        public static KadaiNoActive Create(GameObject go, InitParam initParam)
        {
            if (initParam == null)
            {
                return null;
            }
            if (initParam.callback == null)
            {
                return null;
            }
            KadaiNoActive component = go.AddComponent<KadaiNoActive>();
            component.Init(initParam);
            return component;
        }

        private void Awake()
        {
        }

        private void Init(InitParam _initParam)
        {
            this.initParam = _initParam;
            this.mode = Mode.Init;
        }

        /// <summary>
        /// The int param is read as a ButtonPosition. Right reports SelectLeague, and Left, Center
        /// or any other value reports SelectNo. Both paths turn the collision mask off first, which
        /// pairs with the On call made in Update.
        /// </summary>
        private void OnDialogButtonChangeManager(object param)
        {
            switch (((DialogBase.ButtonPosition) ((int) param)))
            {
                case DialogBase.ButtonPosition.Right:
                    if (this.initParam.callback != null)
                    {
                        SingletonMono<MenuCollisionMask>.instance.Off();
                        this.initParam.callback(ResultType.SelectLeague);
                    }
                    return;

                case DialogBase.ButtonPosition.Left:
                case DialogBase.ButtonPosition.Center:
                default:
                    if (this.initParam.callback != null)
                    {
                        SingletonMono<MenuCollisionMask>.instance.Off();
                        this.initParam.callback(ResultType.SelectNo);
                    }
                    return;
            }
        }

        private void SetupDialog()
        {
            DialogBase.ButtonType type = DialogBase.ButtonType.Two;
            // Both button callbacks point to the same handler, which tells the choices apart only
            // by the position value it receives.
            NormalDialog.InitParam param = NormalDialog.InitParam.Create(type, DialogBase.InitParam.defaultSize, SingletonMono<LocalizationProxy>.instance.GetKey("Match.Challenge.CategorySelect.KadaiNoActiveTitle", new string[0]), SingletonMono<LocalizationProxy>.instance.GetKey("Match.Challenge.CategorySelect.KadaiNoActiveMessage", new string[0]), SingletonMono<LocalizationProxy>.instance.GetKey("Common.No", new string[0]), null, SingletonMono<LocalizationProxy>.instance.GetKey("Common.Yes", new string[0]), new SimpleButtonBase.buttonCallBack(this.OnDialogButtonChangeManager), new SimpleButtonBase.buttonCallBack(this.OnDialogButtonChangeManager), "Normal", false, null);
            NormalDialog.Create(base.gameObject, param, false);
        }

        private void Start()
        {
        }

        /// <summary>
        /// The Init case runs only once, because it moves to Update right away. That way the mask
        /// and dialog are not created again on later frames.
        /// </summary>
        private void Update()
        {
            switch (this.mode)
            {
                case Mode.Init:
                    SingletonMono<MenuCollisionMask>.instance.On();
                    this.SetupDialog();
                    this.mode = Mode.Update;
                    break;

                case Mode.Update:
                    break;

                case Mode.End:
                    break;
            }
        }

        public class InitParam
        {
            public KadaiNoActive.ResultDelegate callback;
        }

        private enum Mode
        {
            Init,
            Update,
            End
        }

        public delegate void ResultDelegate(KadaiNoActive.ResultType resultType);

        public enum ResultType
        {
            None,
            SelectLeague,
            SelectNo
        }
    }
}
