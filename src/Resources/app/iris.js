// Iris viewer: shows the three.js scene in the global irisdata.
THREE.Object3D.DefaultUp.set(0, 0, 1);
new THREE.ObjectLoader().parse(irisdata, function (scene) {
  var V = THREE.Vector3, camera, target, L = scene.userData.Layers || {};
  scene.updateMatrixWorld();
  scene.traverse(function (o) {
    var g = o.geometry, u = o.userData, t = u.Target, d = Array.isArray(u) && u[0];
    if (o.isCamera && !camera) { camera = o; target = t && new V(t.tX, t.tY, t.tZ); }
    if (o.isMesh && g.attributes.position && !g.attributes.normal) g.computeVertexNormals();
    if (o.target && d && d.tX !== undefined) {
      o.getWorldPosition(o.target.position).add(new V(d.tX, d.tY, d.tZ));
      scene.add(o.target);
    }
    if (u.Scene && L[u.Scene.Layer] === false) o.visible = false;
  });
  if (!camera) {
    var box = new THREE.Box3().setFromObject(scene), s = box.getSize(new V()).length() || 1;
    target = box.getCenter(new V());
    camera = new THREE.PerspectiveCamera(45, 1, s / 100, s * 100);
    camera.position.copy(target).add(new V(s, -s, s * 0.8).multiplyScalar(0.7));
  }
  target = target || new V();
  camera.up.set(0, 0, 1);
  camera.lookAt(target);
  var renderer = new THREE.WebGLRenderer({ antialias: true });
  renderer.setPixelRatio(devicePixelRatio);
  document.body.appendChild(renderer.domElement);
  var controls = new THREE.OrbitControls(camera, renderer.domElement);
  controls.target.copy(target);
  controls.update();
  function resize() {
    var w = innerWidth, h = innerHeight;
    renderer.setSize(w, h);
    var c = camera, m = (c.left + c.right) / 2, r = (c.top - c.bottom) / 2 * w / h;
    if (c.isPerspectiveCamera) c.aspect = w / h; else { c.left = m - r; c.right = m + r; }
    camera.updateProjectionMatrix();
  }
  resize();
  addEventListener('resize', resize);
  renderer.setAnimationLoop(function () { renderer.render(scene, camera); });
  window.iris = { scene: scene, camera: camera, controls: controls };
  document.dispatchEvent(new Event('irisload'));
});
