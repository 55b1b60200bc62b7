/*
 * Starts speech recognition asynchronously, stops it synchronously, and lists the command strings
 * that are available.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace GalleLin.Ultra.Interfaces;
public interface ISpeechCommandService
{
    Task StartRecognise();
    void StopRecognise();
    IEnumerable<string> GetAvailableCommands();
}
