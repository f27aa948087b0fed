/*
 * Runs the template sync once, prints whether it succeeded, then waits for a key so the console
 * output stays visible.
 */
namespace CodePlex.RightsManagement.TemplateSync
{
    internal class Program
    {
        private static void Main()
        {
            if (Code.SyncTemplates())
            {
                System.Console.Write("FINISHED: The operation completed successfully...");
            }
            else
            {
                System.Console.Write("FINISHED: The operation failed to complete successfully...");
            }

            // Passing true keeps the pressed key from being echoed to the console.
            System.Console.ReadKey(true);
        }
    }
}
