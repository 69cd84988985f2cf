using UnityEngine;

namespace ObveZa.MonoBehaviour.Touch
{
    public class TouchEventCamera : UnityEngine.MonoBehaviour
    {
        public enum Event
        {
            None,
            Wait,
            Down,
            Stationary,
            Move,
            Up
        }

        public const string MethodName = "TouchEvent";
        public const float StationaryAdjust = 0.05f; //タッチしてると判定する微調整(距離/画面高さ)

        private Camera targetCamera;
        private Vector3 oldScreenPosition = Vector3.zero;

        private Event @event;
        private RaycastHit hit;
        private Event _event;
        private bool admit;
        private UnityEngine.Touch touch;

        void Start()
        {
            targetCamera = gameObject.GetComponent<Camera>();
        }

        void Update()
        {
            @event = GetEvent();

            if (@event != Event.None && @event != Event.Wait && hit.collider != null && hit.collider.gameObject)
            {
                hit.collider.gameObject.SendMessage(MethodName + @event, SendMessageOptions.DontRequireReceiver);
            }
        }

        private Event GetEvent()
        {
            //タッチ長押し用初期化
            if (Input.touches != null && Input.touches.Length > 0 && Input.touchCount > 0)
            {
                //最初のタッチじゃなかったら初期化しない
                bool touchNoSuccess = false;
                for (int i = 0, max = Input.touches.Length; i < max; i++)
                {
                    if (Input.touches[i].phase == TouchPhase.Canceled)
                    {
                        continue;
                    }

                    touch = Input.touches[i];

                    touchNoSuccess = true;
                    break;
                }

                if (!touchNoSuccess)
                {
                    return Event.Wait;
                }
            }

            if (targetCamera == null)
            {
                return Event.Wait;
            }

            //タッチしたら
            _event = JudgeDown();
            if (_event != Event.None)
            {
                return _event;
            }

            //タッチを離したら
            _event = JudgeUp();
            if (_event != Event.None)
            {
                return _event;
            }

            //タッチしたままで停止してたら
            _event = JudgeStationary();
            if (_event != Event.None)
            {
                return _event;
            }

            //タッチしたままで動作してたら
            _event = JudgeMove();
            if (_event != Event.None)
            {
                return _event;
            }

            return Event.Wait;
        }

        private Event JudgeDown()
        {
            admit = Input.touchCount > 0 && touch.phase == TouchPhase.Began
                     && Physics.Raycast(
#if UNITY_IPHONE || UNITY_ANDROID
 targetCamera.ScreenPointToRay(touch.position)
#else
 targetCamera.ScreenPointToRay(Input.mousePosition)
#endif

                , out hit);

            if (admit)
            {
#if UNITY_IPHONE || UNITY_ANDROID
                oldScreenPosition = touch.position;
#else
                oldScreenPosition = Input.mousePosition;
#endif
            }

            if (admit)
            {
                return Event.Down;
            }

            return Event.None;
        }

        private Event JudgeUp()
        {
            admit = Input.touchCount > 0 && touch.phase == TouchPhase.Ended
             && Physics.Raycast(
#if UNITY_IPHONE || UNITY_ANDROID
 targetCamera.ScreenPointToRay(touch.position)
#else
 targetCamera.ScreenPointToRay(Input.mousePosition)
#endif

                , out hit);

            if (admit)
            {
                return Event.Up;
            }

            return Event.None;
        }

        private Event JudgeStationary()
        {
            float distance = 0;

            admit = Input.touchCount > 0 && (touch.phase == TouchPhase.Stationary || touch.phase == TouchPhase.Moved)
             && Physics.Raycast(
#if UNITY_IPHONE || UNITY_ANDROID
 targetCamera.ScreenPointToRay(touch.position)
#else
 targetCamera.ScreenPointToRay(Input.mousePosition)
#endif

                , out hit);

            if (admit)
            {
#if UNITY_IPHONE || UNITY_ANDROID
                distance = Vector2.Distance((Vector2)Input.mousePosition, oldScreenPosition);
#else
                distance = Vector2.Distance(Input.mousePosition, oldScreenPosition);
#endif
            }

            if (admit)
            {
                if (Mathf.Abs(distance) / Screen.height <= StationaryAdjust)
                {
                    return Event.Stationary;
                }
                return Event.Move;
            }

            return Event.None;
        }

        private Event JudgeMove()
        {
            admit = Input.touchCount > 0 && touch.phase == TouchPhase.Moved
             && Physics.Raycast(
#if UNITY_IPHONE || UNITY_ANDROID
 targetCamera.ScreenPointToRay((Vector3)touch.position)
#else
 targetCamera.ScreenPointToRay(Input.mousePosition)
#endif

                , out hit);

            if (admit)
            {
                return Event.Move;
            }

            return Event.None;
        }
    }
}
