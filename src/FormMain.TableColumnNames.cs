/*
 * Defines a private enumeration nested in the form whose members count up from 0 in declaration
 * order. Most load states come as a pair: a state member followed by a matching Id member. The
 * operation counters come as groups of three (executed, pending, errors) for user, list, contact,
 * VPIM contact, partition, search space and message work.
 */
using System;
using System.Windows.Forms;
using System.Threading;

namespace ConnectionNetworkingTrafficGenerator
{
    public partial class FormMain : Form
    {
        #region TableColumnNames enumeration
        private enum TableColumnNames
        {
            /// <summary>
            /// Only this member is given a value, so each later member is one more than the one
            /// before: ServerName is 1, LoginState is 6 and LoginStateId is 7.
            /// </summary>
            LocationObjectId = 0,
            ServerName,
            ServerIp,
            Login,
            Password,
            Version,
            LoginState,
            LoginStateId,
            DirectoryUserLoadState,
            DirectoryUserLoadStateId,
            DirectoryListLoadState,
            DirectoryListLoadStateId,
            DirectoryContactLoadState,
            DirectoryContactLoadStateId,
            DirectoryVpimContactLoadState,
            DirectoryVpimContactLoadStateId,
            DirectoryPartitionLoadState,
            DirectoryPartitionLoadStateId,
            DirectorySearchSpaceLoadState,
            DirectorySearchSpaceLoadStateId,
            MessageLoadState,
            MessageLoadStateId,
            /// <summary>
            /// Inserting, removing or reordering members changes the integer value of every member
            /// after that point.
            /// </summary>
            DirectoryUserOperationsExecuted,
            DirectoryUserOperationsPending,
            DirectoryUserOperationErrors,
            DirectoryListOperationsExecuted,
            DirectoryListOperationsPending,
            DirectoryListOperationErrors,
            DirectoryContactOperationsExecuted,
            DirectoryContactOperationsPending,
            DirectoryContactOperationErrors,
            DirectoryVpimContactOperationsExecuted,
            DirectoryVpimContactOperationsPending,
            DirectoryVpimContactOperationErrors,
            DirectoryPartitionOperationsExecuted,
            DirectoryPartitionOperationsPending,
            DirectoryPartitionOperationErrors,
            DirectorySearchSpaceOperationsExecuted,
            DirectorySearchSpaceOperationsPending,
            DirectorySearchSpaceOperationErrors,
            MessageOperationsExecuted,
            MessageOperationsPending,
            /// <summary>
            /// Being the last member, this has the highest value, 42, so the enumeration has 43
            /// members.
            /// </summary>
            MessageOperationErrors
        }
        #endregion //TableColumnNames
    }
}
