// Stand-in for MvvmCross 5.x MvvmCross.Core.ViewModels.IMvxViewModel / MvxViewModel: the view-model base
// whose Init/ReloadState/Start the view-model loader drives.
namespace MvvmCross.Core.ViewModels
{
    public interface IMvxViewModel
    {
        MvxRequestedBy RequestedBy { get; set; }

        void Init(IMvxBundle parameters);

        void ReloadState(IMvxBundle state);

        void Start();

        void SaveState(IMvxBundle state);
    }

    public abstract class MvxViewModel : MvxNavigatingObject, IMvxViewModel
    {
        public MvxRequestedBy RequestedBy { get; set; }

        public void Init(IMvxBundle parameters)
        {
            InitFromBundle(parameters);
        }

        public void ReloadState(IMvxBundle state)
        {
            ReloadFromBundle(state);
        }

        public virtual void Start()
        {
        }

        public void SaveState(IMvxBundle state)
        {
            SaveStateToBundle(state);
        }

        /// <summary>Calls each public Init method with the values of the parameters bundle.</summary>
        protected virtual void InitFromBundle(IMvxBundle parameters)
        {
            this.CallBundleMethods("Init", parameters);
        }

        /// <summary>Calls each public ReloadState method with the values of the saved state.</summary>
        protected virtual void ReloadFromBundle(IMvxBundle state)
        {
            this.CallBundleMethods("ReloadState", state);
        }

        /// <summary>Writes the object each public SaveState method returns into the state bundle.</summary>
        protected virtual void SaveStateToBundle(IMvxBundle bundle)
        {
            foreach (var method in GetType().GetMethods())
            {
                if (method.Name != "SaveState" || method.GetParameters().Length != 0 || method.ReturnType == typeof(void))
                    continue;
                var toStore = method.Invoke(this, null);
                if (toStore != null)
                    bundle.Write(toStore);
            }
        }
    }
}
