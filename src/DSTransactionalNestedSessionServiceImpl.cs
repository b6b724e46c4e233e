/*
 * Shares one NHibernate session across nested grab and release calls by counting the nesting
 * depth. grabActiveSession opens a session from the factory only when none is held, then raises
 * the depth. releaseActiveSession lowers the depth and disposes the session when the depth reaches
 * zero with auto-release on, or at once when forced.
 */
namespace DataManager
{
    using System;

    using NHibernate;

    internal class DSTransactionalNestedSessionServiceImpl : DSTransactionalSessionServiceImpl
    {
        private ISession _activeSession;

        private int _activeSessionNestedCount;

        public DSTransactionalNestedSessionServiceImpl(ISessionFactory sessionFactory, bool autoReleaseSession)
            : base(sessionFactory, autoReleaseSession)
        {
            this._activeSession = null;
            this._activeSessionNestedCount = 0;

            this._autoReleaseSession = autoReleaseSession;
        }

        public override void SetAutoRelease(bool autoReleaseSession)
        {
            try
            {
                this.CloseSession(true);
                this._autoReleaseSession = autoReleaseSession;
            }
            catch (Exception)
            {
            }
        }

        protected override ISession grabActiveSession()
        {
            if (this._activeSession == null)
            {
                // The depth restarts for each new session, so a count left over after a forced
                // release is dropped here.
                this._activeSessionNestedCount = 0;
                this._activeSession = this._sessionFactory.OpenSession();
            }

            this._activeSessionNestedCount++;

            return this._activeSession;
        }
        protected override void releaseActiveSession(bool forceRelease)
        {
            if (this._activeSession != null)
            {
                this._activeSessionNestedCount--;

                // With auto-release on, two grabs give depth 2: the first release leaves 1 and
                // keeps the session, and the second reaches 0 and disposes it.
                if ((this._activeSessionNestedCount == 0 && this._autoReleaseSession) || forceRelease)
                {
                    this._activeSession.Dispose();
                    this._activeSession = null;
                }
            }
        }

    }
}
