// Placeholder art: the shader that LineCircle and MeshBuilderOld find by name. It draws vertex
// colours scaled by _Factor; nothing here compiles it, as no renderer runs.
Shader "Custom/LineCircle" {
	Properties {
		_Factor ("Factor", Float) = 0.05
	}
	SubShader {
		Tags { "Queue"="Transparent" }
		Pass {
			Blend SrcAlpha One
			ZWrite Off Cull Off
		}
	}
}
