namespace ConnectionNetworkingTrafficGenerator
{
    // class represents a task to perform
    public class Task
    {
        // the type of operation this task is for
        public TaskOperation TaskOperation;

        // string representation of the task
        public override string ToString()
        {
            // Only the operation is shown.
            return string.Format("Task Operation:{0}", TaskOperation);
        }
    }
}
