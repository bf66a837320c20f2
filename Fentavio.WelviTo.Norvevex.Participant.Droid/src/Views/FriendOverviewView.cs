using System;

using Android.OS;
using Android.App;
using Android.Support.V4.App;
using Android.Support.V4.View;
using Android.Views;
using Android.Widget;
using Android.Content;


using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.MvvmCross.Droid.Fragging.Fragments;
using Fentavio.WelviTo.Norvevex.Participant.Core.ViewModels;
using Fentavio.WelviTo.Fma.Mvx.ViewModels;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;


namespace Fentavio.WelviTo.Norvevex.Participant.Droid.Views
{
    /// <summary>
    /// Fragment that provides the friend overview
    /// Shown in the middle of the screen when the hamburger is selected and the Friend button is pressed
    /// </summary>
	public class FriendOverviewView : MvxFragment
    {
        private RelativeLayout _invite;
        
        public FriendOverviewView()
        {
        }
        
        
        /// <summary>
        /// Called on creation of the view
        /// </summary>
        /// <param name="inflater">The layout inflation to be used</param>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = base.OnCreateView(inflater, container, savedInstanceState);
            
            var viewInflate = this.BindingInflate(Resource.Layout.FriendOverviewView, null);            
            
            _invite = viewInflate.FindViewById<RelativeLayout>(Resource.Id.friend_invite_button);

            _invite.Click += Invite;
            
            return viewInflate;
        }

        /// <summary>
        /// On click event for the invite button
        /// </summary>
        /// <param name="sender">The button that was clicked</param>
        /// <param name="e">Event arguments</param>
        private void Invite(object sender, EventArgs e)
        {
            // The invite text comes from the view model; the subject and the chooser title come
            // from its text source under fixed keys.
            string message = (ViewModel as FriendOverviewViewModel).InviteMessage;
            string subject = (ViewModel as FriendOverviewViewModel).TextSource.GetText("Subject");

            string subjectTitle = (ViewModel as FriendOverviewViewModel).TextSource.GetText("SubjectTitle");
            
            //Intent for sending an sms or e-mail
            Intent i = new Intent(Intent.ActionSend);
            i.SetType("text/plain");
            i.PutExtra(Intent.ExtraSubject, subject);
            i.PutExtra(Intent.ExtraText, message);
            // The chooser lists the apps that accept the send intent, with subjectTitle as its
            // heading.
            StartActivity(Intent.CreateChooser(i, subjectTitle));
        }
    }
}
