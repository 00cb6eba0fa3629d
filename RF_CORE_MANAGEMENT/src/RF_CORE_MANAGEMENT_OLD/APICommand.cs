/*
 * Lists the command names of a reader management API. They cover users and sessions, reader
 * identity and modes, memory, health and temperature, restarts, network and time settings, tags,
 * servers, IO, serial port, inventory, triggering logic, resultant actions, events and tag groups.
 */
using System.Net.NetworkInformation;
using System.Windows;
using Microsoft.Win32.SafeHandles;
using TetrFramework;

namespace RF_CORE_MANAGEMENT_OLD
{
    public enum APICommand
    {
        /// <summary>
        /// Add One User
        /// </summary>
        addUser, 
        /// <summary>
        /// Delete OneUser
        /// </summary>
        delUser,
        /// <summary>
        /// No member has an explicit value, so each takes its position in declaration order
        /// starting at 0; adding or reordering names shifts the numbers of every member after it.
        /// </summary>
        setUserPassword, listUsers, login, logout, forceLogout, setAutoLogoutTime,
        setReaderID, getReaderID, setAccessMode, getAccessMode, setOperProfile, getOperProfile,
        getEventMode, getRAMMemory, getFlashMemory, getReaderStatus, healthCheck,
        getFailover, setFailover, restartSystem, isOnline,
        getTemperature, getThresholdTemperature, setThresholdTemperature,
        getScheduledRestart, setScheduledRestart, fastRestart, setNetworkConfig,
        getNetworkConfig, setDateTime, setTimeZone, getDateTime, getNTP, setNTP,
        getReaderVersion, setCapturePointName, getCapturePointName, writeTag,
        getCaptureTagsRaw, setServerID, delServerID, listServer, modIO,
        enableIO, listIO, runIO_output, runIO_input, directIOOutput, directIOOutput8bits,
        directIOInput, setGPIAlert, getGPIAlert, configSerialPort1, startInventory,
        addTriggeringLogic, modTriggeringLogic, delTriggeringLogic, listTriggeringLogic,
        addResultantAction, modResultantAction,
        delResultantAction, listResultantAction,
        addEvent, modEvent, enableEvent, delEvent,
        listEvent, tagGroupFilename, delTagGroup, listTagGroup
    }
}
