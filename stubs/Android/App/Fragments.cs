// Stand-in for Android.App's native fragments (Mono.Android): a committed transaction adds or
// removes fragments from the manager's list; nothing is drawn.
namespace Android.App
{
    using System;
    using System.Collections.Generic;

    public class Fragment : Java.Lang.Object
    {
    }

    public class FragmentManager : Java.Lang.Object
    {
        internal FragmentManager()
        {
        }

        public IList<Fragment> Fragments { get; } = new List<Fragment>();

        public FragmentTransaction BeginTransaction()
        {
            return new FragmentTransaction(this);
        }
    }

    public class FragmentTransaction : Java.Lang.Object
    {
        private readonly FragmentManager manager;
        private readonly List<Action> steps = new List<Action>();

        internal FragmentTransaction(FragmentManager manager)
        {
            this.manager = manager;
        }

        public FragmentTransaction Add(int containerViewId, Fragment fragment)
        {
            steps.Add(() => manager.Fragments.Add(fragment));
            return this;
        }

        public FragmentTransaction Remove(Fragment fragment)
        {
            steps.Add(() => manager.Fragments.Remove(fragment));
            return this;
        }

        public int Commit()
        {
            steps.ForEach(step => step());
            return 0;
        }

        /// <summary>The same as Commit: the stand-in saves no activity state that the commit could come after.</summary>
        public int CommitAllowingStateLoss()
        {
            return Commit();
        }
    }
}
