/*
 * Implements the sub-states of the presenter view and their transitions. SyncMode follows the
 * presenter: a pan moves it to PannedSyncMode, and any other user operation moves it to
 * IndependentModel. PannedSyncMode stays put on further pans but drops to IndependentModel on
 * other operations, and IndependentModel ignores operations. Sync from either non-synced state
 * installs a fresh SyncMode and then calls SyncPresenter; in SyncMode, Sync does nothing.
 */
using System;
using static MelviNor.Client.Desktop.Application.Model.MeetingModel;

namespace MelviNor.Client.Desktop.Application.Model.State
{
    internal class SubMode
    {
        protected MeetingModel meetingModel;

        protected SubMode(MeetingModel meeting)
        {
            this.meetingModel = meeting;
        }

        public virtual bool IsIndependentMode => false;

        public virtual bool IsPannedSyncMode => false;

        /// <summary>
        /// Subclasses must override these; the base UserOperate and Sync throw
        /// NotImplementedException.
        /// </summary>
        public virtual void UserOperate(bool isPan = false) => throw new NotImplementedException(nameof(this.UserOperate));

        public virtual void Sync() => throw new NotImplementedException(nameof(this.Sync));
    }

    internal class SyncMode : SubMode
    {
        public SyncMode(MeetingModel meeting) : base(meeting)
        {
        }

        public override void UserOperate(bool isPan = false)
        {
            if (isPan)
            {
                this.meetingModel.ChangeParticipantSubMode(new PannedSyncMode(this.meetingModel));
            }
            else
            {
                this.meetingModel.ChangeParticipantSubMode(new IndependentModel(this.meetingModel));
            }
        }

        public override void Sync()
        {
            // do nothing
        }
    }

    internal class IndependentModel : SubMode
    {
        public IndependentModel(MeetingModel meeting) : base(meeting)
        {
        }

        public override bool IsIndependentMode => true;

        public override void UserOperate(bool isPan = false)
        {
            // do nothing
        }

        public override void Sync()
        {
            // The new SyncMode is handed to the meeting model before SyncPresenter runs, so the
            // sub-mode switch is requested ahead of the sync.
            this.meetingModel.ChangeParticipantSubMode(new SyncMode(this.meetingModel));
            this.meetingModel.SyncPresenter();
        }
    }

    internal class PannedSyncMode : SubMode
    {
        public PannedSyncMode(MeetingModel meeting) : base(meeting)
        {
        }

        public override bool IsPannedSyncMode => true;

        public override void UserOperate(bool isPan = false)
        {
            if (!isPan)
            {
                this.meetingModel.ChangeParticipantSubMode(new IndependentModel(this.meetingModel));
            }
        }

        public override void Sync()
        {
            this.meetingModel.ChangeParticipantSubMode(new SyncMode(this.meetingModel));
            this.meetingModel.SyncPresenter();
        }
    }
}
