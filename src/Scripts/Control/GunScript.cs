using UnityEngine;

// 총구 이펙트 컨트롤러 (라이플 프리팹 안): 쓰는 멤버 없음
public class GunScript : MonoBehaviour
{
}
