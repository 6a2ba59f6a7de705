/*
 * Exercises EventDispatcher. Start subscribes an empty handler to DummyEvent, and Update publishes
 * 200 such events every frame.
 */
using SolneDex;
using UnityEngine;

public class TestEventDispatch : MonoBehaviour
{
    EventDispatcher dispatcher = new EventDispatcher();

    struct DummyEvent
    {
        public string name;
    }

    void Start()
    {
        dispatcher.OnEvent<DummyEvent>().Subscribe(OnReceiveEvent);
    }

    void OnReceiveEvent(DummyEvent e)
    {
    }

    void SendEvent()
    {
        DummyEvent e = new DummyEvent() { name = string.Empty };
        dispatcher.Publish(e, false, false);
    }

    void Update()
    {
        int count = 200;
        // count-- > 0 tests the value before decrementing it, so the loop runs exactly 200 times.
        for (; count-- > 0;)
        {
            SendEvent();
        }
    }
}
