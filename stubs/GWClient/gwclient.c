/* Stand-in for the gateway's native client library (GWClient.dll) where there is no Windows (Mono
   on Linux): the calls of the default gateway client (part 018) with their data layouts. It offers
   one driver, TCP/IP, whose parameters are the address of the gateway (id 0, "127.0.0.1" unless
   set) and its port (id 1; 0 means the port the setting ELREVIA_GATEWAY_PORT names, else 11740).
   The gateway it talks to is the local gateway of the device stand-in (LocalGateway in
   stubs/Platform), over TCP: a request is a length (4 bytes), a command and its data; a reply a
   length, an error code (2 bytes) and its data, little endian. Each asynchronous call does its
   work at once and calls back from a thread of its own; its End call hands over the result.
   Error codes are those of the platform stand-in's ERROR enum. */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <stdio.h>
#include <pthread.h>
#include <unistd.h>
#include <netdb.h>
#include <sys/socket.h>
#include <netinet/in.h>
#include <netinet/tcp.h>

#if defined(__i386__)
#define GWAPI __attribute__((stdcall))
#else
#define GWAPI
#endif

#define ERR_OK 0
#define ERR_PENDING 5
#define ERR_FAILED 9
#define ERR_NET_FAILED 13
#define ERR_NET_MSG_SIZE 14
#define ERR_NET_NOT_CONNECTED 16
#define ERR_GW_INVALID_CONN 31
#define ERR_NO_MEMORY 42
#define ERR_PARAMETER 58

#define CMD_NODES 1
#define CMD_OPEN 2
#define CMD_SEND 3
#define CMD_CLOSE 4

#define PARAM_ADDRESS 0
#define PARAM_PORT 1
#define TYPE_STRING 1
#define TYPE_DWORD 2
#define DEFAULT_PORT 11740
#define MAX_GATEWAYS 64
#define INVALID_HANDLE 0xffffffffu

typedef uint16_t wchar16;

typedef struct ASYNCRESULT
{
    void *pUser;
    void (GWAPI *pfCallback)(struct ASYNCRESULT *pAsyncRes);
    uint32_t ulRequestId;
} ASYNCRESULT;

typedef struct { uint32_t dwParamId; uint32_t dwType; void *pValue; } PARAMETER;
typedef struct { uint32_t dwParamId; uint32_t dwType; const wchar16 *pszName; const void *pDefault; } PARAMDEF;
typedef struct { int32_t nNumParams; PARAMDEF *pParamDefs; } PARAMDEFLIST;
typedef struct { uint32_t Data1; uint16_t Data2; uint16_t Data3; uint8_t Data4[8]; } GUID;
/* an address: usLength components of two bytes each, high byte first */
typedef struct { uint8_t *address; uint16_t usLength; } NODEADDR;
typedef struct { int32_t nAddressType; int32_t nAddressOffset; int32_t nLength; uint8_t *pAddress; } PEERADDR;
typedef struct { wchar16 *stChannelName; int32_t dwCommBufferSize; } CHANNELQOS;
typedef struct { uint8_t *data; uint32_t nCount; } PDU;
typedef struct
{
    uint32_t Flags, TargetType, TargetId, TargetVersion, RtsMaxChannels, GwClientGwVersion;
    int16_t GwRtsNsVersion;
    uint8_t IntelByteOrder, BlkDrvType, RtsBlkDrvType;
} GWCLIENTNODEINFO;

typedef void (GWAPI *ENUMDRIVERSCALLBACK)(uint32_t hDriver, GUID *pGuid, const wchar16 *pstName, PARAMDEFLIST *pParams, uint8_t bLast, int32_t nMinPingInterval);
typedef void (GWAPI *NODEINFOCALLBACK)(uintptr_t dwUser, NODEADDR addrTo, NODEADDR addrParent, int32_t nMaxChannels, uint32_t dwTargetId, const wchar16 *pstNodeName, const wchar16 *pstTargetName);
typedef void (GWAPI *NODEINFOCALLBACK2)(uintptr_t dwUser, NODEADDR addrTo, NODEADDR addrParent, int32_t nMaxChannels, uint32_t dwTargetType, uint32_t dwTargetId, uint32_t dwTargetVersion,
    const wchar16 *pstNodeName, const wchar16 *pstDeviceName, const wchar16 *pstVendorName);
typedef void (GWAPI *NODEINFOCALLBACK3)(uintptr_t dwUser, NODEADDR addrTo, NODEADDR addrParent, GWCLIENTNODEINFO *pInfo, const wchar16 *pstNodeName, const wchar16 *pstDeviceName,
    const wchar16 *pstVendorName, const char *pszSerialNumber, void *pOemData, uint32_t uiOemDataLength);

/* A node the gateway reported. */
typedef struct
{
    uint8_t address[64];
    uint16_t nBytes;
    wchar16 *node, *device, *vendor;
    uint32_t type, id, version;
} NODE;

/* An asynchronous call: its state as the caller gave it, and its result until the End call. */
typedef struct OP
{
    struct OP *next;
    ASYNCRESULT ar;
    int32_t result;
    uint32_t handle, bufferSize;
    uint8_t byteOrder;
    uint8_t *reply;
    uint32_t replyLength;
    NODE *nodes;
    int nNodes, version;
    void *nodeCallback;
    uintptr_t dwUser;
} OP;

typedef struct { int socket; pthread_mutex_t lock; } GATEWAY;

static pthread_mutex_t s_lock = PTHREAD_MUTEX_INITIALIZER;
static GATEWAY s_gateways[MAX_GATEWAYS];
static int s_bInitialized;
static OP *s_ops;
static uint32_t s_nextRequestId;

static wchar16 *Widen(const char *st, int n)
{
    wchar16 *w = calloc(n + 1, sizeof(wchar16));
    for (int i = 0; w && i < n; i++)
        w[i] = (uint8_t)st[i];
    return w;
}

static int Narrow(const wchar16 *w, char *st, int nMax)
{
    int n = 0;
    while (w && w[n] && n < nMax - 1)
    {
        st[n] = (char)w[n];
        n++;
    }
    st[n] = 0;
    return n;
}

static void Init(void)
{
    pthread_mutex_lock(&s_lock);
    if (!s_bInitialized)
    {
        for (int i = 0; i < MAX_GATEWAYS; i++)
        {
            s_gateways[i].socket = -1;
            pthread_mutex_init(&s_gateways[i].lock, NULL);
        }
        s_bInitialized = 1;
    }
    pthread_mutex_unlock(&s_lock);
}

static GATEWAY *Gateway(uint32_t h)
{
    Init();
    return h < MAX_GATEWAYS && s_gateways[h].socket >= 0 ? &s_gateways[h] : NULL;
}

static int SendAll(int s, const uint8_t *p, size_t n)
{
    while (n > 0)
    {
        ssize_t k = send(s, p, n, MSG_NOSIGNAL);
        if (k <= 0)
            return -1;
        p += k;
        n -= (size_t)k;
    }
    return 0;
}

static int RecvAll(int s, uint8_t *p, size_t n)
{
    while (n > 0)
    {
        ssize_t k = recv(s, p, n, 0);
        if (k <= 0)
            return -1;
        p += k;
        n -= (size_t)k;
    }
    return 0;
}

static void Put32(uint8_t *p, uint32_t v)
{
    p[0] = (uint8_t)v; p[1] = (uint8_t)(v >> 8); p[2] = (uint8_t)(v >> 16); p[3] = (uint8_t)(v >> 24);
}

static uint32_t Get32(const uint8_t *p)
{
    return p[0] | (p[1] << 8) | (p[2] << 16) | ((uint32_t)p[3] << 24);
}

static uint16_t Get16(const uint8_t *p)
{
    return (uint16_t)(p[0] | (p[1] << 8));
}

/* Sends a command with its data to the gateway and receives the reply's data (to be freed);
   answers the reply's error code, or that the connection to the gateway is lost. */
static int32_t Transact(uint32_t hGateway, uint8_t cmd, const uint8_t *head, uint32_t nHead, const uint8_t *data, uint32_t nData, uint8_t **ppReply, uint32_t *pnReply)
{
    GATEWAY *gw = Gateway(hGateway);
    uint8_t frame[5];
    uint8_t lengthAndError[6];
    int32_t result = ERR_GW_INVALID_CONN;
    *ppReply = NULL;
    *pnReply = 0;
    if (gw == NULL)
        return ERR_GW_INVALID_CONN;
    pthread_mutex_lock(&gw->lock);
    Put32(frame, 1 + nHead + nData);
    frame[4] = cmd;
    if (SendAll(gw->socket, frame, 5) == 0 && SendAll(gw->socket, head, nHead) == 0 && SendAll(gw->socket, data, nData) == 0 &&
        RecvAll(gw->socket, lengthAndError, 6) == 0)
    {
        uint32_t n = Get32(lengthAndError) - 2;
        uint8_t *reply = malloc(n ? n : 1);
        if (reply != NULL && RecvAll(gw->socket, reply, n) == 0)
        {
            *ppReply = reply;
            *pnReply = n;
            result = Get16(lengthAndError + 4);
        }
        else
            free(reply);
    }
    pthread_mutex_unlock(&gw->lock);
    return result;
}

static OP *NewOp(ASYNCRESULT *pAsyncRes)
{
    OP *op = calloc(1, sizeof(OP));
    if (op == NULL)
        return NULL;
    op->ar = *pAsyncRes;
    pthread_mutex_lock(&s_lock);
    op->ar.ulRequestId = ++s_nextRequestId;
    pthread_mutex_unlock(&s_lock);
    pAsyncRes->ulRequestId = op->ar.ulRequestId;
    return op;
}

static void FreeOp(OP *op)
{
    for (int i = 0; i < op->nNodes; i++)
    {
        free(op->nodes[i].node);
        free(op->nodes[i].device);
        free(op->nodes[i].vendor);
    }
    free(op->nodes);
    free(op->reply);
    free(op);
}

/* Takes the call out of the pending ones; NULL when it is not (or no longer) pending. */
static OP *TakeOp(uint32_t ulRequestId)
{
    OP *found = NULL;
    pthread_mutex_lock(&s_lock);
    for (OP **pp = &s_ops; *pp; pp = &(*pp)->next)
    {
        if ((*pp)->ar.ulRequestId == ulRequestId)
        {
            found = *pp;
            *pp = found->next;
            break;
        }
    }
    pthread_mutex_unlock(&s_lock);
    return found;
}

static void CallNodes(OP *op)
{
    uint8_t parent[2] = { 0, 0 };
    NODEADDR addrParent = { parent, 0 };
    for (int i = 0; i < op->nNodes; i++)
    {
        NODE *n = &op->nodes[i];
        NODEADDR addr = { n->address, (uint16_t)(n->nBytes / 2) };
        if (op->version == 3)
        {
            GWCLIENTNODEINFO info;
            memset(&info, 0, sizeof info);
            info.TargetType = n->type;
            info.TargetId = n->id;
            info.TargetVersion = n->version;
            info.RtsMaxChannels = 4;
            info.IntelByteOrder = 1;
            ((NODEINFOCALLBACK3)op->nodeCallback)(op->dwUser, addr, addrParent, &info, n->node, n->device, n->vendor, "", NULL, 0);
        }
        else if (op->version == 2)
            ((NODEINFOCALLBACK2)op->nodeCallback)(op->dwUser, addr, addrParent, 4, n->type, n->id, n->version, n->node, n->device, n->vendor);
        else
            ((NODEINFOCALLBACK)op->nodeCallback)(op->dwUser, addr, addrParent, 4, n->id, n->node, n->device);
    }
}

static void *Complete(void *arg)
{
    OP *op = arg;
    if (op->nodeCallback != NULL)
        CallNodes(op);
    op->ar.pfCallback(&op->ar);
    /* a call whose End was not called is dropped now */
    TakeOp(op->ar.ulRequestId);
    FreeOp(op);
    return NULL;
}

/* Keeps the call pending until its End call and calls back from a thread of its own. */
static int32_t Start(OP *op)
{
    pthread_t thread;
    pthread_attr_t attr;
    pthread_mutex_lock(&s_lock);
    op->next = s_ops;
    s_ops = op;
    pthread_mutex_unlock(&s_lock);
    pthread_attr_init(&attr);
    pthread_attr_setdetachstate(&attr, PTHREAD_CREATE_DETACHED);
    if (op->ar.pfCallback == NULL || pthread_create(&thread, &attr, Complete, op) != 0)
    {
        TakeOp(op->ar.ulRequestId);
        FreeOp(op);
        pthread_attr_destroy(&attr);
        return ERR_FAILED;
    }
    pthread_attr_destroy(&attr);
    return ERR_PENDING;
}

GWAPI void GetInterfaceVersion(uint16_t *pwMajor, uint16_t *pwMinor)
{
    *pwMajor = 1;
    *pwMinor = 9;
}

static const GUID s_tcpipGuid = { 0x1a8061b1, 0xcbef, 0x4374, { 0x91, 0x0e, 0x34, 0x75, 0x8a, 0x8b, 0x91, 0x4c } };

GWAPI void EnumCommDrivers(ENUMDRIVERSCALLBACK pfCallback)
{
    static const uint32_t port = 0;
    wchar16 *name = Widen("TCP/IP", 6), *address = Widen("Address", 7), *portName = Widen("Port", 4), *local = Widen("127.0.0.1", 9);
    PARAMDEF defs[2] = { { PARAM_ADDRESS, TYPE_STRING, address, local }, { PARAM_PORT, TYPE_DWORD, portName, &port } };
    PARAMDEFLIST list = { 2, defs };
    GUID guid = s_tcpipGuid;
    pfCallback(1, &guid, name, &list, 1, 1000);
    free(name);
    free(address);
    free(portName);
    free(local);
}

GWAPI int32_t MainClientInit(void)
{
    Init();
    return ERR_OK;
}

GWAPI int32_t DisconnectFromGateway(uint32_t hGateway)
{
    GATEWAY *gw = Gateway(hGateway);
    if (gw == NULL)
        return ERR_GW_INVALID_CONN;
    pthread_mutex_lock(&gw->lock);
    close(gw->socket);
    gw->socket = -1;
    pthread_mutex_unlock(&gw->lock);
    return ERR_OK;
}

GWAPI int32_t MainClientExit(void)
{
    for (uint32_t h = 0; h < MAX_GATEWAYS; h++)
        if (Gateway(h) != NULL)
            DisconnectFromGateway(h);
    return ERR_OK;
}

/* Connects to the gateway that the parameters name; answers its handle or the error. */
static int32_t Connect(int nNumParams, PARAMETER *pParams, uint32_t *phGateway)
{
    char address[256] = "127.0.0.1";
    char service[16];
    uint32_t port = 0;
    struct addrinfo hints, *res = NULL;
    int s = -1;
    int32_t result = ERR_NET_NOT_CONNECTED;
    Init();
    for (int i = 0; i < nNumParams; i++)
    {
        if (pParams[i].dwParamId == PARAM_ADDRESS && pParams[i].dwType == TYPE_STRING && pParams[i].pValue != NULL)
            Narrow(pParams[i].pValue, address, sizeof address);
        else if (pParams[i].dwParamId == PARAM_PORT && pParams[i].dwType == TYPE_DWORD && pParams[i].pValue != NULL)
            port = *(uint32_t *)pParams[i].pValue;
    }
    if (port == 0)
    {
        const char *setting = getenv("ELREVIA_GATEWAY_PORT");
        port = setting != NULL && atoi(setting) > 0 ? (uint32_t)atoi(setting) : DEFAULT_PORT;
    }
    snprintf(service, sizeof service, "%u", port);
    memset(&hints, 0, sizeof hints);
    hints.ai_family = AF_UNSPEC;
    hints.ai_socktype = SOCK_STREAM;
    if (getaddrinfo(address, service, &hints, &res) != 0)
        return ERR_NET_NOT_CONNECTED;
    for (struct addrinfo *ai = res; ai != NULL && s < 0; ai = ai->ai_next)
    {
        s = socket(ai->ai_family, ai->ai_socktype, ai->ai_protocol);
        if (s >= 0 && connect(s, ai->ai_addr, ai->ai_addrlen) != 0)
        {
            close(s);
            s = -1;
        }
    }
    freeaddrinfo(res);
    if (s < 0)
        return ERR_NET_NOT_CONNECTED;
    int one = 1;
    setsockopt(s, IPPROTO_TCP, TCP_NODELAY, &one, sizeof one);
    pthread_mutex_lock(&s_lock);
    for (uint32_t h = 0; h < MAX_GATEWAYS; h++)
    {
        if (s_gateways[h].socket < 0)
        {
            s_gateways[h].socket = s;
            *phGateway = h;
            result = ERR_OK;
            break;
        }
    }
    pthread_mutex_unlock(&s_lock);
    if (result != ERR_OK)
        close(s);
    return result;
}

GWAPI int32_t BeginConnectToGateway2(uint32_t hDriver, int32_t nNumParams, PARAMETER *pParams, uint32_t ui32GwInactivityTimeout, uint32_t *phGateway, ASYNCRESULT *pAsyncRes)
{
    OP *op = NewOp(pAsyncRes);
    if (op == NULL)
        return ERR_NO_MEMORY;
    op->handle = INVALID_HANDLE;
    op->result = hDriver == 1 ? Connect(nNumParams, pParams, &op->handle) : ERR_PARAMETER;
    *phGateway = op->handle;
    return Start(op);
}

GWAPI int32_t BeginConnectToGateway(uint32_t hDriver, int32_t nNumParams, PARAMETER *pParams, uint32_t *phGateway, ASYNCRESULT *pAsyncRes)
{
    return BeginConnectToGateway2(hDriver, nNumParams, pParams, 0, phGateway, pAsyncRes);
}

GWAPI int32_t EndConnectToGateway(ASYNCRESULT *pAsyncRes, uint32_t *phGateway)
{
    OP *op = TakeOp(pAsyncRes->ulRequestId);
    if (op == NULL)
        return ERR_PARAMETER;
    *phGateway = op->handle;
    return op->result;
}

/* Asks the gateway for its nodes and keeps those that match: all of them, those of the name (the
   first only, if asked), or the one of the address. */
static int32_t BeginResolve(uint32_t hGateway, const char *name, int bFirstOnly, const uint8_t *address, int nAddressBytes, int version, void *callback, uintptr_t dwUser, ASYNCRESULT *pAsyncRes)
{
    uint8_t *reply;
    uint32_t n;
    if (Gateway(hGateway) == NULL)
        return ERR_GW_INVALID_CONN;
    OP *op = NewOp(pAsyncRes);
    if (op == NULL)
        return ERR_NO_MEMORY;
    op->version = version;
    op->nodeCallback = callback;
    op->dwUser = dwUser;
    op->result = Transact(hGateway, CMD_NODES, NULL, 0, NULL, 0, &reply, &n);
    if (op->result == ERR_OK && n >= 2)
    {
        int count = Get16(reply);
        const uint8_t *p = reply + 2, *end = reply + n;
        op->nodes = calloc(count ? count : 1, sizeof(NODE));
        for (int i = 0; op->nodes && i < count && p + 2 <= end; i++)
        {
            NODE node;
            memset(&node, 0, sizeof node);
            node.nBytes = Get16(p);
            if (node.nBytes > sizeof node.address || p + 2 + node.nBytes > end)
                break;
            memcpy(node.address, p + 2, node.nBytes);
            p += 2 + node.nBytes;
            wchar16 **texts[3] = { &node.node, &node.device, &node.vendor };
            char stNode[256] = "";
            for (int t = 0; t < 3 && p + 2 <= end; t++)
            {
                int len = Get16(p);
                *texts[t] = Widen((const char *)p + 2, len);
                if (t == 0)
                    snprintf(stNode, sizeof stNode, "%.*s", len, (const char *)p + 2);
                p += 2 + len;
            }
            if (p + 12 <= end)
            {
                node.type = Get32(p);
                node.id = Get32(p + 4);
                node.version = Get32(p + 8);
                p += 12;
            }
            int bMatch = (name == NULL || strcasecmp(name, stNode) == 0) &&
                (address == NULL || (node.nBytes == nAddressBytes && memcmp(node.address, address, nAddressBytes) == 0)) &&
                !(bFirstOnly && op->nNodes > 0);
            if (bMatch)
                op->nodes[op->nNodes++] = node;
            else
            {
                free(node.node);
                free(node.device);
                free(node.vendor);
            }
        }
    }
    free(reply);
    if (op->result != ERR_OK)
        op->nodeCallback = NULL;
    return Start(op);
}

static int32_t EndResult(ASYNCRESULT *pAsyncRes)
{
    OP *op = TakeOp(pAsyncRes->ulRequestId);
    return op == NULL ? ERR_PARAMETER : op->result;
}

GWAPI int32_t BeginIncrementalResolveAllNodes(uint32_t hGateway, uintptr_t dwUser, NODEINFOCALLBACK pfCallback, ASYNCRESULT *pAsyncRes)
{
    return BeginResolve(hGateway, NULL, 0, NULL, 0, 1, (void *)pfCallback, dwUser, pAsyncRes);
}

GWAPI int32_t BeginIncrementalResolveAllNodes2(uint32_t hGateway, uintptr_t dwUser, NODEINFOCALLBACK2 pfCallback2, ASYNCRESULT *pAsyncRes)
{
    return BeginResolve(hGateway, NULL, 0, NULL, 0, 2, (void *)pfCallback2, dwUser, pAsyncRes);
}

GWAPI int32_t BeginIncrementalResolveAllNodes3(uint32_t hGateway, uint32_t dwTimeout, uintptr_t dwUser, NODEINFOCALLBACK3 pfCallback3, ASYNCRESULT *pAsyncRes)
{
    return BeginResolve(hGateway, NULL, 0, NULL, 0, 3, (void *)pfCallback3, dwUser, pAsyncRes);
}

GWAPI int32_t EndIncrementalResolveAllNodes(ASYNCRESULT *pAsyncRes)
{
    return EndResult(pAsyncRes);
}

GWAPI int32_t BeginIncrementalResolveName(const wchar16 *stNodeName, uint32_t hGateway, uintptr_t dwUser, NODEINFOCALLBACK pfCallback, ASYNCRESULT *pAsyncRes)
{
    char name[256];
    Narrow(stNodeName, name, sizeof name);
    return BeginResolve(hGateway, name, 0, NULL, 0, 1, (void *)pfCallback, dwUser, pAsyncRes);
}

GWAPI int32_t BeginIncrementalResolveName3(const wchar16 *stNodeName, uint32_t hGateway, uint32_t dwTimeout, int32_t nFinishWithFirstNode, uintptr_t dwUser, NODEINFOCALLBACK3 pfCallback3, ASYNCRESULT *pAsyncRes)
{
    char name[256];
    Narrow(stNodeName, name, sizeof name);
    return BeginResolve(hGateway, name, nFinishWithFirstNode, NULL, 0, 3, (void *)pfCallback3, dwUser, pAsyncRes);
}

GWAPI int32_t EndIncrementalResolveName(ASYNCRESULT *pAsyncRes)
{
    return EndResult(pAsyncRes);
}

/* byAddrComponentLength components of two bytes each */
GWAPI int32_t BeginResolveAddress(uint8_t byAddrComponentLength, const uint8_t *byAddress, uint32_t hGateway, uintptr_t dwUser, NODEINFOCALLBACK2 pfCallback, ASYNCRESULT *pAsyncRes)
{
    return BeginResolve(hGateway, NULL, 0, byAddress, byAddrComponentLength * 2, 2, (void *)pfCallback, dwUser, pAsyncRes);
}

GWAPI int32_t BeginResolveAddress3(uint8_t byAddrComponentLength, const uint8_t *byAddress, uint32_t hGateway, uint32_t dwTimeout, uintptr_t dwUser, NODEINFOCALLBACK3 pfCallback3, ASYNCRESULT *pAsyncRes)
{
    return BeginResolve(hGateway, NULL, 0, byAddress, byAddrComponentLength * 2, 3, (void *)pfCallback3, dwUser, pAsyncRes);
}

GWAPI int32_t EndResolveAddress(ASYNCRESULT *pAsyncRes)
{
    return EndResult(pAsyncRes);
}

/* The nodes of the gateway have no block driver addresses: none answers one. */
GWAPI int32_t BeginResolveBlockDriverAddress(uint8_t byBlkDrvType, uint8_t byBlkDrvFlags, uint8_t byAddrBitLength, const uint8_t *byAddress, uint32_t hGateway, uintptr_t dwUser,
    NODEINFOCALLBACK2 pfCallback, ASYNCRESULT *pAsyncRes)
{
    static const uint8_t none[1] = { 0 };
    return BeginResolve(hGateway, NULL, 0, none, -1, 2, (void *)pfCallback, dwUser, pAsyncRes);
}

GWAPI int32_t BeginResolveBlockDriverAddress3(uint8_t byBlkDrvType, uint8_t byBlkDrvFlags, uint8_t byAddrBitLength, const uint8_t *byAddress, uint32_t hGateway, uint32_t dwTimeout,
    uintptr_t dwUser, NODEINFOCALLBACK3 pfCallback3, ASYNCRESULT *pAsyncRes)
{
    static const uint8_t none[1] = { 0 };
    return BeginResolve(hGateway, NULL, 0, none, -1, 3, (void *)pfCallback3, dwUser, pAsyncRes);
}

GWAPI int32_t EndResolveBlockDriverAddress(ASYNCRESULT *pAsyncRes)
{
    return EndResult(pAsyncRes);
}

/* The calls complete at once, so there is no timeout left to change. */
GWAPI int32_t AdjustIncrementalResolveAllNodesTimeout(uint32_t dwRemainingTimeout, ASYNCRESULT *pAsyncRes) { return ERR_OK; }
GWAPI int32_t AdjustIncrementalResolveNameTimeout(uint32_t dwRemainingTimeout, ASYNCRESULT *pAsyncRes) { return ERR_OK; }
GWAPI int32_t AdjustResolveBlockDriverAddressTimeout(uint32_t dwRemainingTimeout, ASYNCRESULT *pAsyncRes) { return ERR_OK; }
GWAPI int32_t AdjustResolveAddressTimeout(uint32_t dwRemainingTimeout, ASYNCRESULT *pAsyncRes) { return ERR_OK; }

static int32_t BeginOpen(uint32_t hGateway, const uint8_t *address, int nBytes, int32_t nCommBufferSize, uint32_t *phChannel, uint32_t *pdwCommBufferSize, uint8_t *pbyTargetByteOrder,
    ASYNCRESULT *pAsyncRes)
{
    uint8_t head[2] = { (uint8_t)nBytes, (uint8_t)(nBytes >> 8) };
    uint8_t *reply;
    uint32_t n;
    if (Gateway(hGateway) == NULL)
        return ERR_GW_INVALID_CONN;
    OP *op = NewOp(pAsyncRes);
    if (op == NULL)
        return ERR_NO_MEMORY;
    op->handle = INVALID_HANDLE;
    op->result = Transact(hGateway, CMD_OPEN, head, 2, address, (uint32_t)nBytes, &reply, &n);
    if (op->result == ERR_OK && n >= 9)
    {
        op->handle = Get32(reply);
        op->bufferSize = Get32(reply + 4);
        if (nCommBufferSize > 0 && (uint32_t)nCommBufferSize < op->bufferSize)
            op->bufferSize = (uint32_t)nCommBufferSize;
        op->byteOrder = reply[8];
    }
    free(reply);
    *phChannel = op->handle;
    *pdwCommBufferSize = op->bufferSize;
    *pbyTargetByteOrder = op->byteOrder;
    return Start(op);
}

GWAPI int32_t BeginOpenChannel(uint32_t hGateway, NODEADDR addrTo, CHANNELQOS qosChannel, uint32_t *phChannel, uint32_t *pdwCommBufferSize, uint8_t *pbyTargetByteOrder, ASYNCRESULT *pAsyncRes)
{
    return BeginOpen(hGateway, addrTo.address, addrTo.usLength * 2, qosChannel.dwCommBufferSize, phChannel, pdwCommBufferSize, pbyTargetByteOrder, pAsyncRes);
}

/* nLength components of two bytes each */
GWAPI int32_t BeginOpenChannel2(uint32_t hGateway, PEERADDR addrTo, CHANNELQOS qosChannel, uint32_t *phChannel, uint32_t *pdwCommBufferSize, uint8_t *pbyTargetByteOrder, ASYNCRESULT *pAsyncRes)
{
    return BeginOpen(hGateway, addrTo.pAddress, addrTo.nLength * 2, qosChannel.dwCommBufferSize, phChannel, pdwCommBufferSize, pbyTargetByteOrder, pAsyncRes);
}

GWAPI int32_t EndOpenChannel(ASYNCRESULT *pAsyncRes, uint32_t *phChannel, uint32_t *pdwCommBufferSize, uint8_t *pbyTargetByteOrder)
{
    OP *op = TakeOp(pAsyncRes->ulRequestId);
    if (op == NULL)
        return ERR_PARAMETER;
    *phChannel = op->handle;
    *pdwCommBufferSize = op->bufferSize;
    *pbyTargetByteOrder = op->byteOrder;
    return op->result;
}

/* The reply must fit the buffer the caller gives for it (its nCount). */
GWAPI int32_t BeginSendRequest(uint32_t hGateway, uint32_t hChannel, PDU pduRequest, PDU *ppduResponse, ASYNCRESULT *pAsyncRes)
{
    uint8_t head[4];
    if (Gateway(hGateway) == NULL)
        return ERR_GW_INVALID_CONN;
    OP *op = NewOp(pAsyncRes);
    if (op == NULL)
        return ERR_NO_MEMORY;
    Put32(head, hChannel);
    op->result = Transact(hGateway, CMD_SEND, head, 4, pduRequest.data, pduRequest.nCount, &op->reply, &op->replyLength);
    if (op->result == ERR_OK && op->replyLength > ppduResponse->nCount)
        op->result = ERR_NET_MSG_SIZE;
    return Start(op);
}

GWAPI int32_t EndSendRequest(ASYNCRESULT *pAsyncRes, PDU *ppduResp)
{
    OP *op = TakeOp(pAsyncRes->ulRequestId);
    if (op == NULL)
        return ERR_PARAMETER;
    if (op->result == ERR_OK)
    {
        memcpy(ppduResp->data, op->reply, op->replyLength);
        ppduResp->nCount = op->replyLength;
    }
    return op->result;
}

/* A request is answered at once: nothing of it is left to report. */
GWAPI int32_t GetRequestStatus(ASYNCRESULT *pAsyncRes, uint16_t *pwStatus, uint8_t *pbyScalingFactor, int32_t *pnItemsComplete, int32_t *pnTotalItems)
{
    *pwStatus = 0;
    *pbyScalingFactor = 0;
    *pnItemsComplete = 0;
    *pnTotalItems = -1;
    return ERR_OK;
}

GWAPI int32_t BeginCloseChannel(uint32_t hGateway, uint32_t hChannel, ASYNCRESULT *pAsyncRes)
{
    uint8_t head[4];
    uint8_t *reply;
    uint32_t n;
    if (Gateway(hGateway) == NULL)
        return ERR_GW_INVALID_CONN;
    OP *op = NewOp(pAsyncRes);
    if (op == NULL)
        return ERR_NO_MEMORY;
    Put32(head, hChannel);
    op->result = Transact(hGateway, CMD_CLOSE, head, 4, NULL, 0, &reply, &n);
    free(reply);
    /* the caller takes any answer but 0 for a close that completed at once */
    return Start(op) == ERR_PENDING ? ERR_OK : ERR_FAILED;
}

GWAPI int32_t EndCloseChannel(ASYNCRESULT *pAsyncRes)
{
    return EndResult(pAsyncRes);
}
