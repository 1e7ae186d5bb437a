/*
 * Asks the server to set a named target's inactive flag and targetType for the session's employee
 * and company, then reports the outcome through two caller-supplied callbacks. A pass reply runs
 * the success callback. A fail reply or an unparseable reply runs the fail callback. A
 * no-connection reply runs the fail callback and then publishes a ConnectionErrorMessage.
 */
using FoodSafety.Core.Controllers;
using Newtonsoft.Json.Linq;
using System;
using Cirrious.MvvmCross.Plugins.Messenger;
using FoodSafety.Core.Messages;
using Cirrious.CrossCore;
using System.Threading.Tasks;

namespace FoodSafety.Core.Entities
{
    public class TargetActiveEntity : BaseConnectionEntity
    {
        private Action SuccessCallbackAction { get; set; }
        private Action OnFailCallbackAction { get; set; }   
        public async Task SetTarget(
            Action successCallbackAction, 
            Action onFailCallbackAction, 
            string targetName,
            bool inactive,
            bool targetType)
        {
            SessionController sessionController = SessionController.Instance;
            // The callbacks are stored on the instance, so the response handlers use the pair set
            // by the most recent SetTarget call on that instance.
            SuccessCallbackAction = successCallbackAction;
            OnFailCallbackAction = onFailCallbackAction;
            var request = new JObject
            {
                {"command", "setTarget"},
                {"employee", sessionController.Employee},
                {"company", sessionController.Company},
                {"target", targetName},
                {"inactive", inactive },
                {"targetType", targetType }
            };
            await SendRequest(request);
        }

        protected override void HandlePassResponse(JObject response, string message)
        {
            if (SuccessCallbackAction != null) SuccessCallbackAction();
        }

        protected override void HandleFailResponse(JObject response, string message)
        {
            if (OnFailCallbackAction != null) OnFailCallbackAction();
        }

        protected override void HandleNoDataConnection(string message)
        {
            // The fail callback runs before the connection error is broadcast to messenger
            // subscribers.
            if (OnFailCallbackAction != null) OnFailCallbackAction();
            Mvx.Resolve<IMvxMessenger>().Publish(
                new ConnectionErrorMessage(this)
            );
        }
    }
}
