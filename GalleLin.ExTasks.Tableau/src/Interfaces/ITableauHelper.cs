/*
 * Declares the Tableau REST operations a client performs for one site: signing in, listing
 * projects and workbooks, publishing a workbook file into a project, deleting a workbook by id,
 * and signing out. Every call except LoginAsync takes an AuthenticationData, whose token, site id
 * and user id correspond to the credentials LoginAsync returns, so signing in comes first. Each
 * method accepts an optional cancellation token.
 */
using GalleLin.ExTasks.Tableau.Common;
using GalleLin.ExTasks.Tableau.Models;
using GalleLin.ExTasks.Tableau.Models.API;

namespace GalleLin.ExTasks.Tableau.Interfaces
{
    public interface ITableauHelper
    {
        Task<LoginResponse> LoginAsync(TableauAccount Account,
                                       CancellationToken cancellationToken = default
                                       );

        Task Logout(AuthenticationData authenticationData,
                          CancellationToken cancellationToken = default
                        );

        Task<IEnumerable<WorkbooksListResponse.Workbook>> GetWorkbooks(AuthenticationData authenticationData,
                                           CancellationToken cancellationToken = default
                                          );
        Task DeleteWorkbooks(AuthenticationData authenticationData,
                                           string WorkBookID,
                                           CancellationToken cancellationToken = default
                                          );

        /// <summary>
        /// FileName is a local file path whose contents are uploaded; ProjectID identifies the
        /// project that receives the workbook.
        /// </summary>
        Task<PublishWorkbookResponse> PublishWorbook(AuthenticationData authenticationData,
                                                     string ProjectID,
                                                     string WorkBookName,
                                                     string FileName,
                                                     CancellationToken cancellationToken = default
                                                    );

        Task<IEnumerable<ProjectsListResponse.Project>> GetProjects(AuthenticationData authenticationData,
                                              CancellationToken cancellationToken = default);
    }
}
