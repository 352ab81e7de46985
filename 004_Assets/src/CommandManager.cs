/*
 * Batches game commands recorded by a CommandRegistrator and sends them to the server in bulk
 * through NetManager. Each registered command goes to LocalCommandManager and raises a counter;
 * when the counter reaches ten, a batch is sent. A pending batch is also sent when the internet
 * comes back. AddCommand passes the _isSending flag with each command, and the reply handlers move
 * the temp store into main after clearing or keeping main. BulkCommandForce lets a caller send
 * whatever is pending at once and get the reply through its own callbacks. Dispose unhooks the
 * internet event and disposes the registrator.
 */
using System;
using DG.Tweening;
using JaltaBex.Client;
using JaltaBex.Shared.Bl;
using JaltaBex.Shared.Comport;
using JaltaBex.Shared.Dto.Commands;
using JaltaBex.Shared.Dto.Request;
using JaltaBex.Shared.Dto.Response;
using UnityEngine;

public class CommandManager {
    private NetManager _netManager;
    private LocalCommandManager _localManager;
    public CommandRegistrator commandRegistrator => _commandRegistrator;
    private CommandRegistrator _commandRegistrator;
    private bool _isReadyToSend;
    private bool _isSending;
    private int _sendCommandAmount;
    /// <summary>
    /// Threshold count: once ten or more commands are waiting, a send starts.
    /// </summary>
    private const int COMMAND_MAX_STACK_LENGHT = 10;
    /// <summary>
    /// Commands registered but not yet confirmed as sent; it is lowered by the sent amount only on
    /// success.
    /// </summary>
    private int _commandCount;

    public CommandManager(NetManager netManager, LocalCommandManager localManager) {
        _netManager = netManager;
        _netManager.OnInternetAvailableChange += InternetAvailableChangeHandler;
        _localManager = localManager;
        _commandRegistrator = new CommandRegistrator(GameManager.Instance.gameTimer.timeKeeper,
            new CommandRegistratorSerializer(),
            CommandRegisterHandler);
    }

    private void InternetAvailableChangeHandler(NetManager sender, bool value) {
        // Retries the pending send once the connection is back, but only if the threshold was
        // already reached; the value argument is ignored and the manager's current state is read
        // instead.
        if (_netManager.IsInternetAvailable && _isReadyToSend) {
            BulkCommand(_commandCount);
        }
    }

    private void CommandRegisterHandler(object sender, CommandRegisterEventArgs e) {
        AddCommand(e.Command);
    }

    private void AddCommand(CommandData commandData) {
        // The local store is told whether a batch is in flight at the moment this command arrives.
        _localManager.AddCommand(commandData, _isSending);
        _commandCount++;

        // Every command at or past ten calls SetReadyToSend(true), but the send starts only on the
        // change from false to true.
        if (_commandCount >= COMMAND_MAX_STACK_LENGHT) {
            SetReadyToSend(true);
        } else {
            SetReadyToSend(false);
        }
    }

    private void SetReadyToSend(bool value) {
        // Only a change of state acts, so repeated true calls don't start extra sends.
        if (_isReadyToSend != value) {
            _isReadyToSend = value;

            if (_isReadyToSend) {
                BulkCommand(_commandCount);
            }
        }
    }

    private void BulkCommand(int commandAmount) {
        // Skipped while a batch is in flight or offline; the commands stay counted and go with a
        // later send.
        if (!_isSending && _netManager.IsInternetAvailable) {
            _isSending = true;
            // Remembered so that the success handler subtracts exactly the amount this send
            // covered, even if more commands arrived in the meantime.
            _sendCommandAmount = commandAmount;
            var commandBulk = _localManager.GetCommandBulk();

            if (commandBulk != null) {
                // The count check only logs; the bulk returned by the local store is sent as it
                // is.
                if (commandBulk.Count != commandAmount) {
                    Debug.LogError("!!!!!!!!!!!!!!!!!!!!!! commandBulk.Count != commandAmount | commandBulk.Count: " +
                                   commandBulk.Count + ", commandAmount: " + commandAmount);
                }

                _netManager.BulkCommand(LocalManager.instance.DataFormat, commandBulk.ToArray(),
                    BulkCommandSuccessHandler, BulkCommandErrorHandler);
            } else {
                Debug.LogError("!!!!!!!!!!!!!!!!!!!!!! commandBulk == null | commandAmount: " + commandAmount);
            }
        }
    }

    private void BulkCommandErrorHandler(NetManager.BulkCommandNetResponse response) {
        _isSending = false;
        Debug.LogFormat("<color=red>BulkCommandErrorHandler: [{0}] [{1}]</color>", response.OperationState,
            response.ResponseData);
        // The force error callback runs, not the success one. A network or server failure keeps
        // the batch, with the commands that came in meanwhile, for a later send; a batch that the
        // server refused is dropped as if sent.
        var errorHandler = _bulkCommandForceErrorHandler;
        _bulkCommandForceSuccessHandler = null;
        _bulkCommandForceErrorHandler = null;
        if (response.IsError || response.OperationState == BulkCommandOperationState.ServerException) {
            _localManager.TempToMain();
            _localManager.ClearTemp();
        } else {
            BulkCommandSuccessHandler(response);
        }
        if (errorHandler != null) {
            errorHandler(response);
        }
    }

    private void BulkCommandSuccessHandler(NetManager.BulkCommandNetResponse response) {
        _isSending = false;
        _localManager.ClearMain();
        _localManager.TempToMain();
        _localManager.ClearTemp();
        // Example: with 12 commands counted and 12 sent, 3 more registered during the send leave
        // 15 - 12 = 3 pending.
        _commandCount -= _sendCommandAmount;
        // Lowered so that the next command over the threshold starts the next send.
        _isReadyToSend = false;

        if (_bulkCommandForceSuccessHandler != null) {
            _bulkCommandForceSuccessHandler(response);
            _bulkCommandForceSuccessHandler = null;
        }
    }

    private Action<NetManager.BulkCommandNetResponse> _bulkCommandForceSuccessHandler;
    private Action<NetManager.BulkCommandNetResponse> _bulkCommandForceErrorHandler;

    /// <summary>
    /// With no pending commands, the success callback is called with null instead of a response.
    /// While a send is in flight, the call is refused with a log and neither callback runs.
    /// </summary>
    public void BulkCommandForce(Action<NetManager.BulkCommandNetResponse> successHandler,
        Action<NetManager.BulkCommandNetResponse> errorHandler = null) {
        if (!_isSending) {
            _bulkCommandForceSuccessHandler = successHandler;
            _bulkCommandForceErrorHandler = errorHandler;

            if (_commandCount > 0) {
                BulkCommand(_commandCount);
            } else {
                Debug.Log("BulkCommandForce | Commads count = 0");

                if (_bulkCommandForceSuccessHandler != null) {
                    _bulkCommandForceSuccessHandler(null);
                }
            }
        } else {
            Debug.LogError("BulkCommandForce | Commads is already sending...");
        }
    }

    public void Dispose() {
        _netManager.OnInternetAvailableChange -= InternetAvailableChangeHandler;
        _commandRegistrator.Dispose();
    }
}
