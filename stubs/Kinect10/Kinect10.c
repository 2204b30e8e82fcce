/* Stand-in for the Kinect 1.x native library Kinect10.dll: a simulated sensor with nobody in front of it. */
#include <stdint.h>
#include <stddef.h>
#include <string.h>
#include <wchar.h>
#include <time.h>

#define S_OK 0
#define E_POINTER ((int32_t)0x80004003)
#define E_INVALIDARG ((int32_t)0x80070057)
#define HRESULT_FROM_WIN32_ERROR_INVALID_OPERATION ((int32_t)0x800710DD)
#define E_NUI_STREAM_NOT_ENABLED ((int32_t)0x83010002)

#define NUI_INITIALIZE_FLAG_USES_SKELETON 0x8
#define NUI_SKELETON_TRACKING_FLAGS 0xF
#define NUI_SKELETON_COUNT 6
#define NUI_SKELETON_POSITION_COUNT 20
#define NUI_DEPTH_WIDTH 320
#define NUI_DEPTH_HEIGHT 240

typedef struct { float x, y, z, w; } Vector4;

typedef struct
{
  int32_t eTrackingState;
  uint32_t dwTrackingID;
  uint32_t dwEnrollmentIndex;
  uint32_t dwUserIndex;
  Vector4 Position;
  Vector4 SkeletonPositions[NUI_SKELETON_POSITION_COUNT];
  int32_t eSkeletonPositionTrackingState[NUI_SKELETON_POSITION_COUNT];
  uint32_t dwQualityFlags;
} NUI_SKELETON_DATA;

typedef struct
{
  int64_t liTimeStamp;
  uint32_t dwFrameNumber;
  uint32_t dwFlags;
  Vector4 vFloorClipPlane;
  Vector4 vNormalToGravity;
  NUI_SKELETON_DATA SkeletonData[NUI_SKELETON_COUNT];
} NUI_SKELETON_FRAME;

typedef struct
{
  float fSmoothing;
  float fCorrection;
  float fPrediction;
  float fJitterRadius;
  float fMaxDeviationRadius;
} NUI_TRANSFORM_SMOOTH_PARAMETERS;

typedef struct
{
  int32_t eDigitalZoom;
  int32_t lCenterX;
  int32_t lCenterY;
} NUI_IMAGE_VIEW_AREA;

typedef void (*NuiStatusProc)(int32_t hrStatus, const wchar_t *instanceName, const wchar_t *uniqueDeviceName, void *pUserData);

static NuiStatusProc s_callback;
static void *s_userData;
static uint32_t s_initFlags;
static int s_tracking;
static uint32_t s_frameNumber;
static int64_t s_startMs;

static int64_t NowMs(void)
{
  struct timespec t;
  clock_gettime(CLOCK_MONOTONIC, &t);
  return (int64_t)t.tv_sec * 1000 + t.tv_nsec / 1000000;
}

void NuiSetDeviceStatusCallback(NuiStatusProc callback, void *userData)
{
  s_callback = callback;
  s_userData = userData;
}

int32_t NuiInitialize(uint32_t dwFlags)
{
  s_initFlags = dwFlags;
  s_tracking = 0;
  s_frameNumber = 0;
  s_startMs = NowMs();
  if (s_callback)
    s_callback(S_OK, L"Kinect10", L"Kinect10", s_userData);
  return S_OK;
}

void NuiShutdown(void)
{
  s_initFlags = 0;
  s_tracking = 0;
  s_frameNumber = 0;
}

int32_t NuiSkeletonTrackingEnable(void *hNextFrameEvent, uint32_t dwFlags)
{
  (void)hNextFrameEvent;
  if (!(s_initFlags & NUI_INITIALIZE_FLAG_USES_SKELETON))
    return HRESULT_FROM_WIN32_ERROR_INVALID_OPERATION;
  if (dwFlags & ~(uint32_t)NUI_SKELETON_TRACKING_FLAGS)
    return E_INVALIDARG;
  s_tracking = 1;
  return S_OK;
}

int32_t NuiSkeletonGetNextFrame(uint32_t dwMillisecondsToWait, NUI_SKELETON_FRAME *pSkeletonFrame)
{
  (void)dwMillisecondsToWait;
  if (!s_tracking)
    return E_NUI_STREAM_NOT_ENABLED;
  if (!pSkeletonFrame)
    return E_POINTER;
  /* Zeroed skeletons are NUI_SKELETON_NOT_TRACKED with every joint NUI_SKELETON_POSITION_NOT_TRACKED. */
  memset(pSkeletonFrame, 0, sizeof *pSkeletonFrame);
  pSkeletonFrame->liTimeStamp = NowMs() - s_startMs;
  pSkeletonFrame->dwFrameNumber = ++s_frameNumber;
  pSkeletonFrame->vFloorClipPlane = (Vector4){ 0.0f, 1.0f, 0.0f, 0.8f };
  return S_OK;
}

int32_t NuiTransformSmooth(NUI_SKELETON_FRAME *pSkeletonFrame, const NUI_TRANSFORM_SMOOTH_PARAMETERS *p)
{
  if (!pSkeletonFrame || !p)
    return E_POINTER;
  /* Written so that NaN fails too. */
  if (!(p->fSmoothing >= 0.0f && p->fSmoothing <= 1.0f) || !(p->fCorrection >= 0.0f && p->fCorrection <= 1.0f)
      || !(p->fPrediction >= 0.0f) || !(p->fJitterRadius >= 0.0f) || !(p->fMaxDeviationRadius >= 0.0f))
    return E_INVALIDARG;
  /* Nobody is tracked, so there is nothing to smooth. */
  return S_OK;
}

int32_t NuiImageGetColorPixelCoordinatesFromDepthPixel(int32_t eColorResolution, NUI_IMAGE_VIEW_AREA viewArea,
                                                       int32_t lDepthX, int32_t lDepthY, uint16_t usDepthValue,
                                                       int32_t *plColorX, int32_t *plColorY)
{
  static const int32_t widths[] = { 80, 320, 640, 1280 };
  static const int32_t heights[] = { 60, 240, 480, 960 };
  (void)viewArea;
  (void)usDepthValue;
  if (!plColorX || !plColorY)
    return E_POINTER;
  if (eColorResolution < 0 || eColorResolution > 3)
    return E_INVALIDARG;
  if (lDepthX < 0 || lDepthX >= NUI_DEPTH_WIDTH || lDepthY < 0 || lDepthY >= NUI_DEPTH_HEIGHT)
    return E_INVALIDARG;
  *plColorX = lDepthX * widths[eColorResolution] / NUI_DEPTH_WIDTH;
  *plColorY = lDepthY * heights[eColorResolution] / NUI_DEPTH_HEIGHT;
  return S_OK;
}
