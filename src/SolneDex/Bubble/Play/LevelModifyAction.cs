/*
 * Base for level changes run by LevelModifyManager. The manager sets bubbleGame and
 * levelModifyManager, then calls Condition. If that passes it calls OnStart, DoAction, then
 * OnSuccess or OnFail depending on IsSuccess, and finally OnComplete.
 */
namespace SolneDex.Bubble.Play
{
    using Audio;
    public abstract class LevelModifyAction
    {
        public abstract string ActionName
        {
            get;
        }

        public GamePlayScene bubbleGame
        {
            get;
            set;
        }
        public LevelModifyManager levelModifyManager
        {
            get;
            set;
        }
        public virtual bool Condition()
        {
            return true;
        }
        /// <summary>
        /// Resets IsSuccess to true before each run; an override that skips base must set it
        /// itself. DoAction can set it false to route to OnFail.
        /// </summary>
        public virtual void OnStart()
        {
            IsSuccess = true;
        }
        public virtual void DoAction()
        {
        }
        public event System.Action onEventComplete;
        /// <summary>
        /// Subclasses releasing resources here should still call base so completion subscribers are
        /// notified.
        /// </summary>
        public virtual void OnComplete()
        {
            if(onEventComplete != null)
            {
                onEventComplete();
            }
        }
        public event System.Action onEventFail;
        public virtual void OnFail()
        {
            if(onEventFail != null)
            {
                onEventFail();
            }
        }
        public event System.Action onEventSuccess;
        public virtual void OnSuccess()
        {
            if(onEventSuccess != null)
            {
                onEventSuccess();
            }
        }
        public virtual bool IsSuccess
        {
            get;
            set;
        }
    }
}
